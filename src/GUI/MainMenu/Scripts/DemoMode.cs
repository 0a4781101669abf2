using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class DemoMode : MonoBehaviour
    {
        public bool DemoModeActive;

        public void Start()
        {
            // Sets the demo flag, the first page to load and the demo save.
            RuntimeGlobals.DemoMode = this.DemoModeActive;
            MainMenuNavigator.PageToLoad = EMainMenuPage.DemoMain;
            SaveGameManager.StartDemo();
        }
    }
}
