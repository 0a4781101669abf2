/*
 * Saves and restores a world object's placement as a binary record, and converts shifted world
 * coordinates to absolute ones. Save writes a flag, the id, then position and rotation.
 * LoadWorldObject reads the flag and id itself, picks or creates the target object, and then calls
 * Load for the seven floats, so the read order must match the write order exactly. Objects with
 * the flag set are cloned from a cached template; the others are looked up among objects already
 * in the scene.
 */
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects
{
    public class NimbatusWorldObject : NimbatusObject
    {
        /// <summary>
        /// Chooses how LoadWorldObject finds the object: true clones a template from
        /// RuntimeGlobals.WorldObjectCache, false reuses a scene object with the same id.
        /// </summary>
        public bool InstantiateOnLoad;

        public virtual void Save(BinaryWriter writer)
        {
            writer.Write(InstantiateOnLoad);
            writer.Write(UniqueId);
            writer.Write(transform.position.x);
            writer.Write(transform.position.y);
            writer.Write(transform.position.z);
            writer.Write(transform.rotation.x);
            writer.Write(transform.rotation.y);
            writer.Write(transform.rotation.z);
            writer.Write(transform.rotation.w);
        }

        /// <summary>
        /// Reads only position and rotation; the flag and id written before them are consumed by
        /// LoadWorldObject.
        /// </summary>
        public virtual void Load(BinaryReader reader)
        {
            var xPos = reader.ReadSingle();
            var yPos = reader.ReadSingle();
            var zPos = reader.ReadSingle();
            var xRot = reader.ReadSingle();
            var yRot = reader.ReadSingle();
            var zRot = reader.ReadSingle();
            var wRot = reader.ReadSingle();

            transform.position = new Vector3(xPos, yPos, zPos);
            transform.rotation = new Quaternion(xRot, yRot, zRot, wRot);
            HasBeenLoaded = true;
        }

        public void ApplyWorldShift(int xdif, int ydif)
        {
            if (xdif != 0 || ydif != 0)
            {
                transform.position = transform.position.GetShiftedPosition(xdif, ydif);
            }
        }

        /// <summary>
        /// Adds the world iteration count times the iteration border size on each axis and leaves z
        /// alone; with an iteration X of 2 and a border of B, an x of 10 becomes 10 + 2B.
        /// </summary>
        public static Vector3 GetAbsolutePosition(Vector3 worldPosition)
        {
            var x = worldPosition.x + RuntimeGlobals.LevelInformation.WorldIterationX * WorldController.IterationBorderX;
            var y = worldPosition.y + RuntimeGlobals.LevelInformation.WorldIterationY * WorldController.IterationBorderY;
            
            return new Vector3(x, y, worldPosition.z);
        }
        
        public static NimbatusWorldObject LoadWorldObject(BinaryReader reader)
        {
            var instantiateOnLoad = reader.ReadBoolean();
            var id = reader.ReadString();

            if (instantiateOnLoad)
            {
                var baseObject = RuntimeGlobals.WorldObjectCache.FirstOrDefault(wo => wo.UniqueId == id);
                if (baseObject != null)
                {
                    // A null from Instantiate falls through to the skip below, the same as a
                    // missing template.
                    var instance = Instantiate(baseObject);
                    if (instance != null)
                    {
                        instance.Load(reader);
                        return instance;
                    }
                }
            } else
            {
                var worldObject = FindObjectsOfType(typeof(NimbatusWorldObject)).OfType<NimbatusWorldObject>().FirstOrDefault(wo => wo.UniqueId == id);
                if (worldObject != null)
                {
                    worldObject.Load(reader);
                    return worldObject;
                }
            }
            
            // Null when no template or scene object has the id; the object's position and
            // rotation are still read, so the records after it stay in step.
            reader.ReadBytes(7 * sizeof(float));
            return null;
        }
    }
}
