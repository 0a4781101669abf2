using System.IO;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World
{
    /// <summary>
    /// The planet level. Its maps ("SaveGame", "TestDrive", "MeteorSim", ...) are kept apart from
    /// the save games, one folder each under the persistent data path.
    /// </summary>
    public class WorldController : MonoBehaviour
    {
        private const string LevelFilename = "Level.nimbatusLevel";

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
                }
            }
            else if (!HasBeenGenerated)
            {
                Seed = Random.Range(0, int.MaxValue);
            }
            HasBeenGenerated = false;
        }

        public void Save()
        {
            Directory.CreateDirectory(Chunkpath);
            using (var writer = new BinaryWriter(File.Open(Path.Combine(Chunkpath, LevelFilename), FileMode.Create)))
            {
                RuntimeGlobals.LevelInformation.Save(writer);
            }
        }

        public static void StartNewGame()
        {
            DeleteLevel("SaveGame");
            MapToLoad = "SaveGame";
            HasBeenGenerated = false;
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
            return Path.Combine(Application.persistentDataPath, "Maps", mapName);
        }
    }
}
