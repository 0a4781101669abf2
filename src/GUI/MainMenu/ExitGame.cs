/*
 * Saves the settings before quitting on click, and again in OnApplicationQuit so that quitting by
 * other means also keeps them.
 */
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class ExitGame : MonoBehaviour
    {
        public void OnClick()
        {
            GameSettings.Save();
            Application.Quit();
		}

        public void OnApplicationQuit()
        {
            GameSettings.Save();
        }
    }
}
