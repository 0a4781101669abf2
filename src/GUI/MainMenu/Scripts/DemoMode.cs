using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class DemoMode : MonoBehaviour
    {
        public bool DemoModeActive;

        public void Awake()
        {
            // The flag is set before any Start, so DisableInDemoMode can read it there.
            RuntimeGlobals.DemoMode = this.DemoModeActive;

            // The demo page and the demo save only in demo mode, before any Start reads them: the
            // demo page unless another page was asked for, and the save before ItemManager unlocks.
            if (this.DemoModeActive)
            {
                if (MainMenuNavigator.PageToLoad == EMainMenuPage.Main)
                {
                    MainMenuNavigator.PageToLoad = EMainMenuPage.DemoMain;
                }
                SaveGameManager.StartDemo();
            }
        }
    }
}
