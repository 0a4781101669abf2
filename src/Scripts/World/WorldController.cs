using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.World.Events;
using Assets.Nimbatus.Scripts.World.Missions;
using Assets.Nimbatus.Scripts.World.Terrain;
using Assets.Nimbatus.Scripts.WorldObjects;
using Assets.Nimbatus.Scripts.WorldObjects.WorldLocations;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World
{
    /// <summary>
    /// The planet level. Its maps ("SaveGame", "TestDrive", "MeteorSim", ...) are kept with the
    /// loaded save game, one folder each under its Maps folder.
    /// </summary>
    public class WorldController : MonoBehaviour
    {
        private const string LevelFilename = "Level.nimbatusLevel";
        private const string WorldObjectsFilename = "WorldObjects.nimbatusWorld";

        public bool GenerateTerrain = true;
        public NimbatusTerrain ForeGroundTerrain;
        public NimbatusTerrain BackgroundTerrain;
        public NimbatusClimateZoneManager ClimateZoneManager;
        public NimbatusDataGenerator DataGenerator;
        public WorldLocationManager WorldLocationManager;

        /// <summary>
        /// The mission of the planet that is being visited.
        /// </summary>
        public static PlanetaryMission Mission;

        private readonly List<NimbatusWorldObject> _worldObjects = new List<NimbatusWorldObject>();
        private readonly HashSet<NimbatusObject> _startedObjects = new HashSet<NimbatusObject>();
        private readonly HashSet<NimbatusObject> _wokenObjects = new HashSet<NimbatusObject>();

        public static string MapToLoad = "SaveGame";
        public static int Seed;
        public static DifficultyLevel DifficultyLevel = DifficultyLevel.Low;

        /// <summary>
        /// The size of one world iteration: the world is recentred by this much.
        /// </summary>
        public static int IterationBorderX = 1000;
        public static int IterationBorderY = 1000;

        /// <summary>
        /// Set when Seed and DifficultyLevel are chosen for the next level, so it is not rolled anew.
        /// </summary>
        public static bool HasBeenGenerated;

        public static string Chunkpath
        {
            get { return GetMapPath(MapToLoad); }
        }

        public void Awake()
        {
            RuntimeGlobals.WorldController = this;
        }

        /// <summary>
        /// A saved level comes back with its seed and difficulty; a new one gets a random seed
        /// unless one was chosen for it.
        /// </summary>
        public void Start()
        {
            var levelPath = Path.Combine(Chunkpath, LevelFilename);
            if (File.Exists(levelPath))
            {
                using (var reader = new BinaryReader(File.OpenRead(levelPath)))
                {
                    RuntimeGlobals.LevelInformation.Load(reader);
                    StatisticManager.LoadLevelStatistics(reader);
                    if (WorldEventManager.EventCache != null)
                    {
                        WorldEventManager.Load(reader);
                    }
                }
            }
            else
            {
                // A new level starts its statistics anew.
                StatisticManager.ResetLevelStatistics();
                if (!HasBeenGenerated)
                {
                    Seed = Random.Range(0, int.MaxValue);
                }
            }
            HasBeenGenerated = false;

            // The visited planet's mission runs in this level.
            if (Mission != null && RunningModeSpecifics.Has(ERunningModeSpecific.PlanetaryMissions))
            {
                PlanetaryMissionManager.StartMission(Mission);
            }

            if (GenerateTerrain)
            {
                RuntimeGlobals.IsGameLoading = true;
                DataGenerator.Initialize();
                ClimateZoneManager.Initialize();
                if (WorldLocationManager != null)
                {
                    WorldLocationManager.Initialize();
                }
                CreateChunks(ForeGroundTerrain);
                CreateChunks(BackgroundTerrain);
                LoadWorldObjects();
                RuntimeGlobals.IsGameLoading = false;
            }
        }

        /// <summary>
        /// The chunks that cover the planet, so that its world objects are placed.
        /// </summary>
        private void CreateChunks(NimbatusTerrain terrain)
        {
            if (terrain == null)
            {
                return;
            }
            var radius = Mathf.CeilToInt((terrain.IsBackgroundTerrain ? DataGenerator.BackgroundRadius : DataGenerator.SphereRadius) / NimbatusTerrain.ChunkSize);
            for (var x = -radius; x < radius; x++)
            {
                for (var y = -radius; y < radius; y++)
                {
                    terrain.GetChunkAtPosition(new Vector3(x, y) * NimbatusTerrain.ChunkSize);
                }
            }
        }

        /// <summary>
        /// The world's objects wake once the loading has ended, each in the frame after its start,
        /// the ones that come later too.
        /// </summary>
        public void Update()
        {
            if (RuntimeGlobals.IsGameLoading)
            {
                return;
            }
            foreach (var worldObject in FindObjectsOfType<NimbatusObject>())
            {
                if (_wokenObjects.Contains(worldObject))
                {
                    continue;
                }
                if (_startedObjects.Contains(worldObject))
                {
                    _wokenObjects.Add(worldObject);
                    worldObject.WakeUp();
                }
                else
                {
                    _startedObjects.Add(worldObject);
                }
            }
        }

        public void RegisterWorldObject(NimbatusWorldObject worldObject)
        {
            if (!_worldObjects.Contains(worldObject))
            {
                _worldObjects.Add(worldObject);
            }
        }

        /// <summary>
        /// The save game with what was earned here, then the level record, the terrain, the world
        /// objects and the world location.
        /// </summary>
        public void Save()
        {
            SaveGameManager.SaveGame();
            Directory.CreateDirectory(Chunkpath);
            using (var writer = new BinaryWriter(File.Open(Path.Combine(Chunkpath, LevelFilename), FileMode.Create)))
            {
                RuntimeGlobals.LevelInformation.Save(writer);
                StatisticManager.SaveLevelStatistics(writer);
                if (WorldEventManager.EventCache != null)
                {
                    WorldEventManager.Save(writer);
                }
            }
            if (!GenerateTerrain)
            {
                return;
            }
            ForeGroundTerrain.Save(Chunkpath);
            if (BackgroundTerrain != null)
            {
                BackgroundTerrain.Save(Chunkpath);
            }
            var alive = _worldObjects.Where(o => o != null).ToList();
            using (var writer = new BinaryWriter(File.Open(Path.Combine(Chunkpath, WorldObjectsFilename), FileMode.Create)))
            {
                writer.Write(alive.Count);
                foreach (var worldObject in alive)
                {
                    worldObject.Save(writer);
                }
            }
            if (WorldLocationManager != null)
            {
                WorldLocationManager.SaveLocation();
            }
        }

        private void LoadWorldObjects()
        {
            var path = Path.Combine(Chunkpath, WorldObjectsFilename);
            if (!File.Exists(path))
            {
                return;
            }
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    var worldObject = NimbatusWorldObject.LoadWorldObject(reader);
                    if (worldObject != null)
                    {
                        RegisterWorldObject(worldObject);
                        // A terrain object is kept by the chunk it stands in, as a generated one is.
                        var terrainObject = worldObject as WorldTerrainObject;
                        var terrain = terrainObject != null && terrainObject.Background ? BackgroundTerrain : ForeGroundTerrain;
                        if (terrainObject != null && terrain != null)
                        {
                            var chunk = terrain.GetChunkAtPosition(terrainObject.transform.position);
                            terrainObject.SetParentChunk(chunk);
                            chunk.RegisterWorldObject(terrainObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A new level; a seed chosen for it, as a visited planet's, stays.
        /// </summary>
        public static void StartNewGame()
        {
            DeleteLevel("SaveGame");
            MapToLoad = "SaveGame";
            NimbatusSceneManager.LoadScene("MainScene");
        }

        public static void ContinueLastGame()
        {
            MapToLoad = "SaveGame";
            NimbatusSceneManager.LoadScene("MainScene");
        }

        public static bool HasSavedGame()
        {
            return File.Exists(Path.Combine(GetMapPath("SaveGame"), LevelFilename));
        }

        /// <summary>
        /// Deletes the planet level of the world game.
        /// </summary>
        public static void DeleteSaveGame()
        {
            DeleteLevel("SaveGame");
        }

        public static void DeleteLevel(string mapName)
        {
            var path = GetMapPath(mapName);
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        private static string GetMapPath(string mapName)
        {
            return Path.Combine(SaveGameManager.GetSaveGameFolderPath() ?? Application.persistentDataPath, "Maps", mapName);
        }
    }
}
