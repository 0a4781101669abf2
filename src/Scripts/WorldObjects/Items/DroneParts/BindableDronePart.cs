/*
 * An abstract drone part driven by a main key and an optional secondary key. Awake fills each
 * unset key from its default. The pressed checks also require the matching binding flag. Save and
 * Load store the two keys and three flags in a fixed order.
 */
using System.IO;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts
{
    public abstract class BindableDronePart : DronePart
    {
        public bool NeedsSecondaryKeyBinding;
        public string MainKeyName;
        public string SecondaryKeyName;
        public KeyCode DefaultMainKeyCode;
        public KeyCode DefaultSecondaryKeyCode;

        [HideInInspector]
        public KeyCode MainKeyCode;

        [HideInInspector]
        public KeyCode SecondaryKeyCode;

        [HideInInspector]
        public bool HasMainKeyBinding;

        [HideInInspector]
        public bool HasSecondaryKeyBinding;

        [HideInInspector]
        public bool ManualKeyBinding;

        public override void Awake()
        {
            base.Awake();
            // default(KeyCode) is KeyCode.None; a key that is already set keeps its value, and a
            // None default leaves the flag untouched.
            if (SecondaryKeyCode == default(KeyCode) && DefaultSecondaryKeyCode != default(KeyCode))
            {
                SecondaryKeyCode = DefaultSecondaryKeyCode;
                HasSecondaryKeyBinding = true;
            }

            if (MainKeyCode == default(KeyCode) && DefaultMainKeyCode != default(KeyCode))
            {
                MainKeyCode = DefaultMainKeyCode;
                HasMainKeyBinding = true;
            }
        }

        public bool IsMainKeyPressed()
        {
            // A bound key still reads as not pressed while HasMainKeyBinding is false.
            if (HasMainKeyBinding && Input.GetKey(MainKeyCode))
            {
                return true;
            }

            return false;
        }

        public bool IsSecondaryKeyPressed()
        {
            if (HasSecondaryKeyBinding && Input.GetKey(SecondaryKeyCode))
            {
                return true;
            }

            return false;
        }

        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            // Written as two Int32 values followed by three booleans; Load must read them in this
            // same order.
            writer.Write((int)MainKeyCode);
            writer.Write((int)SecondaryKeyCode);
            writer.Write(HasMainKeyBinding);
            writer.Write(HasSecondaryKeyBinding);
            writer.Write(ManualKeyBinding);
        }

        public override void Load(BinaryReader reader)
        {
            base.Load(reader);
            // Reads match Save's order: main key, secondary key, then the three flags.
            MainKeyCode = (KeyCode) reader.ReadInt32();
            SecondaryKeyCode = (KeyCode) reader.ReadInt32();
            HasMainKeyBinding = reader.ReadBoolean();
            HasSecondaryKeyBinding = reader.ReadBoolean();
            ManualKeyBinding = reader.ReadBoolean();
        }
    }
}
