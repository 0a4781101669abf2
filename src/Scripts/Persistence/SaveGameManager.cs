using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence.Player;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Persistence
{
    /// <summary>
    /// The player's save games, one folder each under the persistent data path, named from the
    /// player's name. The managers of the loaded game read and write their own files in that
    /// folder when GameLoaded and GameSaved are raised.
    /// </summary>
    public static class SaveGameManager
    {
        private const string SaveGameFolder = "SaveGames";
        private const string Filename = "SaveGame.nimbatusData";

        private static SaveGameInformation _current;
        private static readonly Dictionary<string, string> DroneNames = new Dictionary<string, string>();

        /// <summary>
        /// The player's states, each with the number of travels it has lasted.
        /// </summary>
        private static readonly Dictionary<EPlayerState, int> PlayerStates = new Dictionary<EPlayerState, int>();

        public static event EventHandler GameSaved;
        public static event EventHandler GameLoaded;
        public static event EventHandler SaveGameAdded;

        public static bool HasBeenLoaded { get; private set; }
        /// <summary>
        /// Whether the game was saved while this scene ran; a scene change clears it, so what a
        /// scene's managers hold is saved when it unloads unsaved.
        /// </summary>
        public static bool HasBeenSaved { get; internal set; }

        public static int Currency { get; private set; }

        public static bool HasEnoughCurrency(int amount)
        {
            return Currency >= amount;
        }

        public static void AddCurrency(int amount)
        {
            Currency += amount;
        }

        public static void RemoveCurrency(int amount)
        {
            Currency -= amount;
        }

        public static void AddPlayerState(EPlayerState state)
        {
            if (!PlayerStates.ContainsKey(state))
            {
                PlayerStates[state] = 1;
            }
        }

        public static void RemovePlayerState(EPlayerState state)
        {
            PlayerStates.Remove(state);
        }

        /// <summary>
        /// How many travels the state has lasted; 0 when the player is not in it.
        /// </summary>
        public static int GetCurrentStateDuration(EPlayerState state)
        {
            int duration;
            return PlayerStates.TryGetValue(state, out duration) ? duration : 0;
        }

        /// <summary>
        /// One more travel: every state the player is in lasts one longer.
        /// </summary>
        public static void IncreaseTravelDistance()
        {
            foreach (var state in PlayerStates.Keys.ToList())
            {
                PlayerStates[state]++;
            }
        }

        public static string GetDroneName(string droneType)
        {
            string name;
            return DroneNames.TryGetValue(droneType, out name) ? name : droneType;
        }

        public static void SetDroneName(string droneType, string name)
        {
            DroneNames[droneType] = name;
        }

        public static string GetSaveGameFolderPath()
        {
            return _current == null ? null : _current.Path;
        }

        /// <summary>
        /// Starts a new save game in a folder of its own, named after the player, and saves it.
        /// </summary>
        public static void StartNewGame(string playerName)
        {
            // A name that gives no folder gets a plain one; a taken folder gets a number.
            var baseName = new string(playerName.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray()).Trim('.', ' ');
            if (baseName.Length == 0)
            {
                baseName = "SaveGame";
            }
            var folderName = baseName;
            for (var number = 2; Directory.Exists(Path.Combine(GetSaveGameRootPath(), folderName)); number++)
            {
                folderName = baseName + " " + number;
            }
            _current = new SaveGameInformation
            {
                Name = playerName,
                Path = Path.Combine(GetSaveGameRootPath(), folderName)
            };
            Currency = 0;
            DroneNames.Clear();
            PlayerStates.Clear();

            // The folder exists before the managers of the game write their files into it.
            Directory.CreateDirectory(_current.Path);
            HasBeenLoaded = true;
            HasBeenSaved = false;
            Raise(GameLoaded);
            SaveGame();
            Raise(SaveGameAdded);
        }

        /// <summary>
        /// The demo's save game, started anew each time.
        /// </summary>
        public static void StartDemo()
        {
            var demo = Path.Combine(GetSaveGameRootPath(), "Demo");
            if (Directory.Exists(demo))
            {
                Directory.Delete(demo, true);
            }
            StartNewGame("Demo");
        }

        /// <summary>
        /// Writes the loaded game; does nothing while none is loaded.
        /// </summary>
        public static void SaveGame()
        {
            if (_current == null)
            {
                return;
            }

            Directory.CreateDirectory(_current.Path);
            _current.LastSaved = DateTime.Now;
            using (var writer = new BinaryWriter(File.Open(Path.Combine(_current.Path, Filename), FileMode.Create)))
            {
                writer.Write(_current.Name);
                writer.Write(_current.LastSaved.ToBinary());
                writer.Write(Currency);
                writer.Write(DroneNames.Count);
                foreach (var pair in DroneNames)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value);
                }
                writer.Write(PlayerStates.Count);
                foreach (var pair in PlayerStates)
                {
                    writer.Write((int)pair.Key);
                    writer.Write(pair.Value);
                }
            }

            HasBeenSaved = true;
            Raise(GameSaved);
        }

        public static void LoadGame(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(Path.Combine(path, Filename))))
            {
                _current = ReadInformation(reader, path);
                Currency = reader.ReadInt32();
                DroneNames.Clear();
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    DroneNames[reader.ReadString()] = reader.ReadString();
                }
                PlayerStates.Clear();
                count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    PlayerStates[(EPlayerState)reader.ReadInt32()] = reader.ReadInt32();
                }
            }

            HasBeenLoaded = true;
            HasBeenSaved = false;
            Raise(GameLoaded);
        }

        public static bool HasSaveGames()
        {
            return GetAllSaveGames().Any();
        }

        /// <summary>
        /// The save games on disk, the most recently saved first.
        /// </summary>
        public static List<SaveGameInformation> GetAllSaveGames()
        {
            var result = new List<SaveGameInformation>();
            foreach (var folder in Directory.GetDirectories(GetSaveGameRootPath()))
            {
                var file = Path.Combine(folder, Filename);
                if (!File.Exists(file))
                {
                    continue;
                }
                using (var reader = new BinaryReader(File.OpenRead(file)))
                {
                    result.Add(ReadInformation(reader, folder));
                }
            }
            return result.OrderByDescending(s => s.LastSaved).ToList();
        }

        private static SaveGameInformation ReadInformation(BinaryReader reader, string path)
        {
            return new SaveGameInformation
            {
                Name = reader.ReadString(),
                LastSaved = DateTime.FromBinary(reader.ReadInt64()),
                Path = path
            };
        }

        private static string GetSaveGameRootPath()
        {
            var path = Path.Combine(Application.persistentDataPath, SaveGameFolder);
            Directory.CreateDirectory(path);
            return path;
        }

        private static void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }
}
