/*
 * Leaves the game for a chosen main-menu page. It saves the world if one exists and clears the
 * game-over and pause flags. It then stores the page to open, using the demo page in demo mode,
 * and loads the main-menu scene at once.
 */
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class ExitToDroneSelection : MonoBehaviour
    {
        public EMainMenuPage PageToLoad = EMainMenuPage.SpaceShip;
        public EMainMenuPage PageToLoadDemo = EMainMenuPage.SpaceShip;

        public void OnClick()
        {
            // Unlike ExitToMainMenu, this saves regardless of the running mode.
            if (RuntimeGlobals.WorldController != null)
            {
                RuntimeGlobals.WorldController.Save();
            }

            RuntimeGlobals.IsGameOver = false;
            RuntimeGlobals.IsGamePaused = false;

            if (RuntimeGlobals.DemoMode)
            {
                MainMenuNavigator.PageToLoad = PageToLoadDemo;
            }
            else
            {
                MainMenuNavigator.PageToLoad = PageToLoad;
            }

            NimbatusSceneManager.LoadScene("MainMenuScene");
        }
    }
}
