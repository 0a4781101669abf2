/*
 * Each frame, shows the target object only while a save game has been loaded.
 */
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class ShowIfGameLoaded : MonoBehaviour
    {
        public GameObject go;

        private void Update()
        {
            go.SetActive(SaveGameManager.HasBeenLoaded);
        }
    }
}
