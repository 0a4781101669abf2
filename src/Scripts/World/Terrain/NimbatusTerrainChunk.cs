using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.World.Terrain.Core;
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
        private const float SolidVolume = 0.5f;

        /// <summary>
        /// The collision quads reach this far in front of and behind the 2D plane.
        /// </summary>
        private const float ColliderDepth = 1f;

        internal NimbatusTerrainData[,] Data;

        /// <summary>
        /// Set when cells of the chunk or of its neighbours change; the collider is built again
        /// before the next physics step.
        /// </summary>
        internal bool IsColliderDirty = true;

        internal Vector2 Key
        {
            get { return new Vector2(Mathf.Floor(transform.position.x / NimbatusTerrain.ChunkSize), Mathf.Floor(transform.position.y / NimbatusTerrain.ChunkSize)); }
        }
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

        public void FixedUpdate()
        {
            if (IsColliderDirty)
            {
                BuildCollider();
            }
        }

        /// <summary>
        /// The foreground chunk's collider: the outline where the cells' volume crosses the solid
        /// threshold, each segment a quad across the 2D plane that faces out of the solid.
        /// </summary>
        internal void BuildCollider()
        {
            IsColliderDirty = false;
            var terrain = GetComponentInParent<NimbatusTerrain>();
            if (terrain == null || terrain.IsBackgroundTerrain)
            {
                return;
            }
            var outlines = new List<Outline>();
            for (var x = 0; x < NimbatusTerrain.ChunkSize; x++)
            {
                for (var y = 0; y < NimbatusTerrain.ChunkSize; y++)
                {
                    AddOutlines(new SquareCell
                    {
                        Position1 = new Vector2(x, y), Position2 = new Vector2(x + 1, y), Position3 = new Vector2(x + 1, y + 1), Position4 = new Vector2(x, y + 1),
                        Data1 = Volume(terrain, x, y), Data2 = Volume(terrain, x + 1, y), Data3 = Volume(terrain, x + 1, y + 1), Data4 = Volume(terrain, x, y + 1)
                    }, outlines);
                }
            }
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            foreach (var outline in outlines)
            {
                var first = vertices.Count;
                vertices.Add(new Vector3(outline.A.x, outline.A.y, -ColliderDepth));
                vertices.Add(new Vector3(outline.B.x, outline.B.y, -ColliderDepth));
                vertices.Add(new Vector3(outline.B.x, outline.B.y, ColliderDepth));
                vertices.Add(new Vector3(outline.A.x, outline.A.y, ColliderDepth));
                triangles.AddRange(new[] { first, first + 1, first + 3, first + 1, first + 2, first + 3 });
            }
            var meshCollider = GetComponent<MeshCollider>();
            if (meshCollider == null)
            {
                meshCollider = gameObject.AddComponent<MeshCollider>();
                gameObject.layer = terrain.gameObject.layer;
            }
            var mesh = new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
            meshCollider.sharedMesh = mesh;
        }

        /// <summary>
        /// The volume at the cell's corner; the last row and column are the neighbours' first, or
        /// this chunk's last where there is no neighbour.
        /// </summary>
        private float Volume(NimbatusTerrain terrain, int x, int y)
        {
            var size = NimbatusTerrain.ChunkSize;
            if (x < size && y < size)
            {
                return Data[x, y].Volume;
            }
            NimbatusTerrainChunk neighbour;
            if (terrain.TryGetChunk(Key + new Vector2(x / size, y / size), out neighbour))
            {
                return neighbour.Data[x % size, y % size].Volume;
            }
            return Data[Mathf.Min(x, size - 1), Mathf.Min(y, size - 1)].Volume;
        }

        /// <summary>
        /// The segments of a cell's outline, with the solid to the left of each from A to B: one
        /// where two edges cross the threshold, one about each solid corner where all four do.
        /// </summary>
        private static void AddOutlines(SquareCell cell, List<Outline> outlines)
        {
            // Most cells are wholly solid or wholly open and hold no outline.
            var solid = cell.Data1 >= SolidVolume;
            if (cell.Data2 >= SolidVolume == solid && cell.Data3 >= SolidVolume == solid && cell.Data4 >= SolidVolume == solid)
            {
                return;
            }
            var corners = new[] { cell.Position1, cell.Position2, cell.Position3, cell.Position4 };
            var volumes = new[] { cell.Data1, cell.Data2, cell.Data3, cell.Data4 };
            var crossed = Enumerable.Range(0, 4).Where(edge => volumes[edge] >= SolidVolume != volumes[(edge + 1) % 4] >= SolidVolume).ToList();
            System.Func<int, Vector2> crossing = edge =>
            {
                var next = (edge + 1) % 4;
                return Vector2.Lerp(corners[edge], corners[next], (SolidVolume - volumes[edge]) / (volumes[next] - volumes[edge]));
            };
            if (crossed.Count == 2)
            {
                AddOutline(outlines, crossing(crossed[0]), crossing(crossed[1]), corners[System.Array.FindIndex(volumes, v => v >= SolidVolume)]);
            }
            else if (crossed.Count == 4)
            {
                for (var corner = 0; corner < 4; corner++)
                {
                    if (volumes[corner] >= SolidVolume)
                    {
                        AddOutline(outlines, crossing((corner + 3) % 4), crossing(corner), corners[corner]);
                    }
                }
            }
        }

        private static void AddOutline(List<Outline> outlines, Vector2 a, Vector2 b, Vector2 solid)
        {
            var along = b - a;
            if (along.sqrMagnitude < 1E-08f)
            {
                return;
            }
            var toSolid = solid - a;
            outlines.Add(along.x * toSolid.y - along.y * toSolid.x >= 0f ? new Outline { A = a, B = b } : new Outline { A = b, B = a });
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
