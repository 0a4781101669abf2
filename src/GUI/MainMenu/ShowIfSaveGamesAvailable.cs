/*
 * Shows the target object only when save games exist, checking at start and again whenever a save
 * game is added; it unsubscribes when destroyed.
 */
using Assets.Nimbatus.Scripts.Persistence;
using System;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class ShowIfSaveGamesAvailable : MonoBehaviour
    {
        public GameObject go;

        private void Start()
        {
            go.SetActive(SaveGameManager.HasSaveGames());

            SaveGameManager.SaveGameAdded += HandleGameSaved;
        }

        public void OnDestroy()
        {
            SaveGameManager.SaveGameAdded -= HandleGameSaved;
        }

        private void HandleGameSaved(object sender, EventArgs e)
        {
            go.SetActive(SaveGameManager.HasSaveGames());
        }
    }
}
