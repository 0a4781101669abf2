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
        }

        public void Start()
        {
            // The demo page and the demo save only in demo mode.
            if (this.DemoModeActive)
            {
                MainMenuNavigator.PageToLoad = EMainMenuPage.DemoMain;
                SaveGameManager.StartDemo();
            }
        }
    }
}
