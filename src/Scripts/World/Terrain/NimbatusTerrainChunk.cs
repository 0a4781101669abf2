using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.World.Terrain.TerrainData;
using Assets.Nimbatus.Scripts.WorldObjects;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain
{
    /// <summary>
    /// A square of terrain cells, one unit each, and the world objects that are in it.
    /// </summary>
    public class NimbatusTerrainChunk : MonoBehaviour
    {
        internal NimbatusTerrainData[,] Data;
        private readonly List<NimbatusWorldObject> _worldObjects = new List<NimbatusWorldObject>();

        internal IEnumerable<NimbatusWorldObject> WorldObjects
        {
            get { return _worldObjects; }
        }

        /// <summary>
        /// The mean position of the enemies in the chunk.
        /// </summary>
        public Vector3 FlockCenter
        {
            get { return Mean(o => o.transform.position); }
        }

        /// <summary>
        /// The mean velocity of the enemies in the chunk.
        /// </summary>
        public Vector3 FlockVelocity
        {
            get { return Mean(o => o.Rigidbody != null ? o.Rigidbody.velocity : Vector3.zero); }
        }

        private Vector3 Mean(System.Func<NimbatusWorldObject, Vector3> value)
        {
            var enemies = _worldObjects.Where(o => o != null && o is Characters.Enemies.Enemy).ToList();
            if (enemies.Count == 0)
            {
                return Vector3.zero;
            }
            return enemies.Aggregate(Vector3.zero, (sum, o) => sum + value(o)) / enemies.Count;
        }

        /// <summary>
        /// Registering an object that is registered already changes nothing.
        /// </summary>
        public void RegisterWorldObject(NimbatusWorldObject worldObject)
        {
            if (!_worldObjects.Contains(worldObject))
            {
                _worldObjects.Add(worldObject);
            }
        }

        public void UnregisterWorldObject(NimbatusWorldObject worldObject)
        {
            _worldObjects.Remove(worldObject);
        }

        internal void Save(BinaryWriter writer)
        {
            var size = Data.GetLength(0);
            for (var x = 0; x < size; x++)
            {
                for (var y = 0; y < size; y++)
                {
                    writer.Write(Data[x, y].Volume);
                    writer.Write(Data[x, y].MaterialType);
                }
            }
        }

        internal void Load(BinaryReader reader, bool isBackground)
        {
            var size = Data.GetLength(0);
            for (var x = 0; x < size; x++)
            {
                for (var y = 0; y < size; y++)
                {
                    Data[x, y] = new NimbatusTerrainData(reader.ReadSingle(), reader.ReadUInt16(), isBackground);
                }
            }
        }
    }
}
