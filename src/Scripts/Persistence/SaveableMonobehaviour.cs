using System;
using System.IO;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Persistence
{
    /// <summary>
    /// A manager whose state is kept in its own file in the save-game folder. It loads when a game
    /// is loaded (at Start when one already is) and saves when the game is saved.
    /// </summary>
    public abstract class SaveableMonobehaviour<T> : MonoBehaviour where T : SaveableMonobehaviour<T>
    {
        public static T Instance;

        internal abstract string Filename { get; }

        public void Awake()
        {
            Instance = (T)this;
            SaveGameManager.GameLoaded += SaveGameManager_GameLoaded;
            SaveGameManager.GameSaved += SaveGameManager_GameSaved;
        }

        public void Start()
        {
            if (SaveGameManager.HasBeenLoaded)
            {
                Load();
            }
        }

        public void OnDestroy()
        {
            SaveGameManager.GameLoaded -= SaveGameManager_GameLoaded;
            SaveGameManager.GameSaved -= SaveGameManager_GameSaved;
        }

        public static void Save()
        {
            if (Instance == null || SaveGameManager.GetSaveGameFolderPath() == null)
            {
                return;
            }

            Directory.CreateDirectory(SaveGameManager.GetSaveGameFolderPath());
            using (var writer = new BinaryWriter(File.Open(Instance.GetFilePath(), FileMode.Create)))
            {
                Instance.SaveToFile(writer);
            }
        }

        /// <summary>
        /// PreLoad, then the file where the save game has one, then PostLoad.
        /// </summary>
        public void Load()
        {
            PreLoad();
            if (File.Exists(GetFilePath()))
            {
                using (var reader = new BinaryReader(File.OpenRead(GetFilePath())))
                {
                    LoadFromFile(reader);
                }
            }
            PostLoad();
        }

        protected virtual void PreLoad()
        {
        }

        protected virtual void PostLoad()
        {
        }

        protected abstract void LoadFromFile(BinaryReader reader);

        protected abstract void SaveToFile(BinaryWriter writer);

        private string GetFilePath()
        {
            return Path.Combine(SaveGameManager.GetSaveGameFolderPath(), Filename);
        }

        private void SaveGameManager_GameLoaded(object sender, EventArgs e)
        {
            Load();
        }

        private void SaveGameManager_GameSaved(object sender, EventArgs e)
        {
            Save();
        }
    }
}
