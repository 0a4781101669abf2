using System;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class ContinueLastGame : MonoBehaviour
    {
        public void Awake()
        {
            SaveGameManager.GameLoaded += SaveGameManager_GameLoaded;
        }

        public void OnDestroy()
        {
            SaveGameManager.GameLoaded -= SaveGameManager_GameLoaded;
        }

        public void Start()
        {
            // The button shows only when the loaded game has a saved world, checked at start and
            // whenever a game is loaded.
            if (!WorldController.HasSavedGame())
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

        public void OnClick()
        {
            WorldController.ContinueLastGame();
        }

        private void SaveGameManager_GameLoaded(object sender, EventArgs e)
        {
            Start();
        }
    }
}
