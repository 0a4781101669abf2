/*
 * Keeps the terrain's cell data in square chunks keyed by chunk coordinates, each made on first
 * lookup: read back from its chunk file when one exists, or otherwise filled from the data
 * generator and climate zone manager and given world objects. Each write goes through SetData,
 * which flags the cell dirty, marks collider rebuilds for the chunk and its left and lower
 * neighbours, and lets nearby loose objects fall. LerpData only records a target; Update moves the
 * cell towards it a step each frame through SetData. Save writes every chunk held in memory to its
 * own file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World.Terrain.TerrainData;
using Assets.Nimbatus.Scripts.WorldObjects;
using Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain
{
    /// <summary>
    /// The terrain's data, in chunks that are generated from the data generator when first used.
    /// Meshes are the renderer's: the terrain keeps the data.
    /// </summary>
    public class NimbatusTerrain : MonoBehaviour, INimbatusTerrain
    {
        /// <summary>
        /// Cells are one world unit, so a chunk spans 32 units on each axis; both the chunk key and
        /// Cell divide by this.
        /// </summary>
        public const int ChunkSize = 32;

        public bool IsBackgroundTerrain;
        public NimbatusDataGenerator DataGenerator;
        public NimbatusClimateZoneManager ClimateZoneManager;

        /// <summary>
        /// Terrain cells under a world location (the boss location) stay empty.
        /// </summary>
        public WorldObjects.WorldLocations.WorldLocationManager WorldLocationManager;

        /// <summary>
        /// Keyed by the floor of position / ChunkSize, so chunk (-1, 0) covers x from -32 to -1.
        /// </summary>
        private readonly Dictionary<Vector2, NimbatusTerrainChunk> _chunks = new Dictionary<Vector2, NimbatusTerrainChunk>();
        /// <summary>
        /// Keyed by the cell's floored world position, so a second LerpData on the same cell
        /// replaces the first target and rate.
        /// </summary>
        private readonly Dictionary<Vector3, KeyValuePair<NimbatusTerrainData, float>> _lerps = new Dictionary<Vector3, KeyValuePair<NimbatusTerrainData, float>>();

        public bool IsBackground()
        {
            return IsBackgroundTerrain;
        }

        public string GetName()
        {
            return name;
        }

        public NimbatusClimateZoneManager GetClimateZoneManager()
        {
            return ClimateZoneManager;
        }

        public NimbatusTerrainData GenerateData(Vector3 worldPosition)
        {
            // The check is made only when a boss location is set.
            if (WorldLocationManager != null && WorldLocationManager.BossLocation != null
                && WorldLocationManager.IsTerrainBlockedByObject(worldPosition, null))
            {
                return new NimbatusTerrainData(0f, 0, IsBackgroundTerrain);
            }
            var volume = IsBackgroundTerrain ? DataGenerator.GenerateBackgroundData(worldPosition) : DataGenerator.GenerateForegroundData(worldPosition);
            // The material index is narrowed to ushort for storage.
            return new NimbatusTerrainData(volume, (ushort)ClimateZoneManager.GetMaterialIndex(worldPosition), IsBackgroundTerrain);
        }

        public IEnumerable<NimbatusTerrainChunk> Chunks
        {
            get { return _chunks.Values; }
        }

        public NimbatusTerrainChunk GetChunkAtPosition(Vector3 position)
        {
            // Floor instead of truncation keeps negative positions in the right chunk: x = -5
            // gives key -1, not 0.
            var key = new Vector2(Mathf.Floor(position.x / ChunkSize), Mathf.Floor(position.y / ChunkSize));
            NimbatusTerrainChunk chunk;
            if (!_chunks.TryGetValue(key, out chunk))
            {
                // Any lookup, including GetData and SetData, creates a chunk that isn't held yet.
                chunk = CreateChunk(key);
            }
            return chunk;
        }

        public NimbatusTerrainData? GetData(Vector3 position)
        {
            var chunk = GetChunkAtPosition(position);
            return chunk.Data[Cell(position.x), Cell(position.y)];
        }

        public void SetData(Vector3 position, NimbatusTerrainData data)
        {
            var chunk = GetChunkAtPosition(position);
            // The flag is set on the passed data before it is stored.
            data.IsDirty = true;
            chunk.Data[Cell(position.x), Cell(position.y)] = data;
            MarkColliders(chunk);

            // Loose objects that lost the terrain under them fall.
            foreach (var loose in chunk.WorldObjects.OfType<PhysicWorldTerrainObject>()
                         .Where(o => o != null && o.Rigidbody.isKinematic && Vector2.Distance(o.transform.position, position) < 2f && !o.IsAttachedToTerrain()).ToList())
            {
                // Only kinematic objects within 2 units of the cell whose IsAttachedToTerrain is
                // false are detached; the list is copied first.
                loose.DetachFromTerrain();
            }
        }

        /// <summary>
        /// Moves the cell's volume towards the data's at rate units a second.
        /// </summary>
        public void LerpData(Vector3 position, NimbatusTerrainData data, float rate)
        {
            _lerps[new Vector3(Mathf.Floor(position.x), Mathf.Floor(position.y))] = new KeyValuePair<NimbatusTerrainData, float>(data, rate);
        }

        public void Update()
        {
            // A copy is iterated because finished entries are removed inside the loop.
            foreach (var lerp in _lerps.ToList())
            {
                var current = GetData(lerp.Key).Value;
                var target = lerp.Value.Key;
                // Only the volume moves; the target's other values are written at once. With rate
                // 2 and a 0.1 s frame the volume moves 0.2 per frame, so 0 to 1 takes five frames.
                target.Volume = Mathf.MoveTowards(current.Volume, target.Volume, lerp.Value.Value * Time.deltaTime);
                SetData(lerp.Key, target);
                // MoveTowards lands exactly on the target, so equality with the stored target ends
                // this lerp.
                if (target.Volume == lerp.Value.Key.Volume)
                {
                    _lerps.Remove(lerp.Key);
                }
            }
        }

        /// <summary>
        /// Writes the chunks to the level's folder; a chunk with a file is not generated again.
        /// </summary>
        public void Save(string folder)
        {
            // Each chunk is written whether changed or not; FileMode.Create overwrites an older
            // file.
            foreach (var pair in _chunks)
            {
                using (var writer = new BinaryWriter(File.Open(ChunkFile(folder, pair.Key), FileMode.Create)))
                {
                    pair.Value.Save(writer);
                }
            }
        }

        internal bool TryGetChunk(Vector2 key, out NimbatusTerrainChunk chunk)
        {
            return _chunks.TryGetValue(key, out chunk);
        }

        /// <summary>
        /// The chunk's collider and those of the chunks left of and below it, whose outlines reach
        /// into its cells, are built again.
        /// </summary>
        private void MarkColliders(NimbatusTerrainChunk chunk)
        {
            var key = chunk.Key;
            // The cell's own chunk plus the left, lower and lower-left ones.
            foreach (var offset in new[] { Vector2.zero, new Vector2(-1f, 0f), new Vector2(0f, -1f), new Vector2(-1f, -1f) })
            {
                NimbatusTerrainChunk marked;
                if (_chunks.TryGetValue(key + offset, out marked))
                {
                    marked.IsColliderDirty = true;
                }
            }
        }

        private static int Cell(float coordinate)
        {
            // The cell inside its chunk, 0 to 31: x = 33.7 gives 33 - 32 = 1, and x = -1 gives -1
            // - (-32) = 31.
            return (int)(Mathf.Floor(coordinate) - Mathf.Floor(coordinate / ChunkSize) * ChunkSize);
        }

        private string ChunkFile(string folder, Vector2 key)
        {
            // The terrain's name is part of the file name, so terrains with different names write
            // to different files in one folder.
            return Path.Combine(folder, name + "_" + key.x + "_" + key.y + ".chunk");
        }

        /// <summary>
        /// A saved chunk comes back from its file; a new one is generated, and gets its world
        /// objects where the climate zone's objects choose to be placed.
        /// </summary>
        private NimbatusTerrainChunk CreateChunk(Vector2 key)
        {
            var go = new GameObject("Chunk_" + key.x + "_" + key.y);
            go.transform.parent = transform;
            go.transform.position = new Vector3(key.x * ChunkSize, key.y * ChunkSize, 0f);
            var chunk = go.AddComponent<NimbatusTerrainChunk>();
            chunk.Data = new NimbatusTerrainData[ChunkSize, ChunkSize];
            // The chunk is registered before it is filled, so MarkColliders also finds and flags
            // its own collider.
            _chunks[key] = chunk;
            MarkColliders(chunk);

            // Files are looked up in WorldController.Chunkpath; a chunk read from a file gets no
            // new world objects.
            var file = ChunkFile(WorldController.Chunkpath, key);
            if (File.Exists(file))
            {
                using (var reader = new BinaryReader(File.OpenRead(file)))
                {
                    chunk.Load(reader, IsBackgroundTerrain);
                }
                return chunk;
            }

            for (var x = 0; x < ChunkSize; x++)
            {
                for (var y = 0; y < ChunkSize; y++)
                {
                    // Each cell is sampled at its lower-left corner in world space.
                    chunk.Data[x, y] = GenerateData(go.transform.position + new Vector3(x, y));
                }
            }
            // Without a running world controller the chunk gets only terrain data.
            if (RuntimeGlobals.WorldController != null)
            {
                PlaceWorldObjects(chunk);
            }
            return chunk;
        }

        /// <summary>
        /// Tries each object of the zone on the chunk's surface cells: solid cells with room
        /// above them.
        /// </summary>
        private void PlaceWorldObjects(NimbatusTerrainChunk chunk)
        {
            // Counts every template tried across the chunk, so each ShouldBePlaced call in one
            // chunk gets a different number.
            var id = 0;
            // Only every fourth column is tried.
            for (var x = 0; x < ChunkSize; x += 4)
            {
                // The top row is skipped because the cell above it lies in the next chunk.
                for (var y = 0; y < ChunkSize - 1; y++)
                {
                    // A surface cell is solid (volume at least 0.5) with a non-solid cell above
                    // it.
                    if (chunk.Data[x, y].Volume < 0.5f || chunk.Data[x, y + 1].Volume >= 0.5f)
                    {
                        continue;
                    }
                    var position = chunk.transform.position + new Vector3(x, y + 1);
                    var zone = ClimateZoneManager.GetClimateZone(position);
                    // No zone means no candidates, and the loop below gets an empty array.
                    var candidates = zone == null ? null : IsBackgroundTerrain ? zone.BackgroundTerrainObjects : zone.ForeGroundTerrainObjects;
                    foreach (var template in candidates ?? new WorldTerrainObject[0])
                    {
                        if (template.ShouldBePlaced(position, id++))
                        {
                            var placed = Instantiate(template, position, Quaternion.identity);
                            placed.SetParentChunk(chunk);
                            chunk.RegisterWorldObject(placed);
                            RuntimeGlobals.WorldController.RegisterWorldObject(placed);
                            // The first template that accepts wins, so a surface cell gets at most
                            // one object.
                            break;
                        }
                    }
                }
            }
        }
    }
}
