using System.IO;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Technology;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items
{
    /// <summary>
    /// An item the player can own: it is unlocked or locked, may need a technology, can be dragged
    /// from the lists and is saved by its UniqueId.
    /// </summary>
    public class NimbatusItem : NimbatusObject
    {
        public string Name;
        [Multiline]
        public string Description;
        public ERarity Rarity;
        public int Price = 100;
        public UISprite Icon;
        public ETechnology RequiredTechnology;

        public bool IsStartingItem;
        public bool IsTemplate;
        public bool BossOnlyItem;
        public bool PlayerOnlyItem;
        public bool IsDraggable = true;

        [HideInInspector]
        public bool NeedsToBeGenerated;
        [HideInInspector]
        public string TemplateID;
        [HideInInspector]
        public int StackCount = 1;
        [System.NonSerialized]
        [HideInInspector]
        public bool Unlocked;

        private bool _isDragged;

        public virtual void Start()
        {
        }

        /// <summary>
        /// While dragged the item follows the mouse.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (_isDragged)
            {
                var position = TransformHelper.GetMousePosition();
                transform.position = new Vector3(position.x, position.y, transform.position.z);
            }
        }

        public bool MeetsRequirements()
        {
            return TechnologyManager.HasBeenResearched(RequiredTechnology);
        }

        /// <summary>
        /// Whether a dragged item may be placed where it is now.
        /// </summary>
        public virtual bool ShouldBePlaced()
        {
            return true;
        }

        public void IsDragged(bool isDragged)
        {
            _isDragged = isDragged;
            if (Collider != null)
            {
                Collider.enabled = !isDragged;
            }
        }

        public string GetTooltip()
        {
            return LabelHelper.GetColorEncoding(Rarity) + Name + LabelHelper.NewLine + GetDetailedTooltip();
        }

        public virtual string GetDetailedTooltip()
        {
            return LabelHelper.Grey + Description;
        }

        /// <summary>
        /// Starts with the UniqueId, which ItemManager.LoadItem reads before calling Load.
        /// </summary>
        public virtual void Save(BinaryWriter writer)
        {
            writer.Write(UniqueId);
        }

        public virtual void Load(BinaryReader reader)
        {
            HasBeenLoaded = true;
        }

        /// <summary>
        /// A new item made from this template and the information WriteGenerationInfo wrote.
        /// </summary>
        public virtual NimbatusItem GenerateItemFromTemplate(BinaryReader reader)
        {
            return Instantiate(this);
        }

        public virtual void WriteGenerationInfo(BinaryWriter writer)
        {
        }
    }
}
