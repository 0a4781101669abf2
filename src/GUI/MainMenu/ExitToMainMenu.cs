/*
 * Returns from a running game to the main-menu scene. OnClick saves the world when the running
 * mode generates terrain, closes mission control and picks the menu page to open. It then clears
 * the pause, freeze and movement flags and marks the game as loading. Load runs 0.1 seconds later
 * to switch scenes and clear the loading and game-over flags.
 */
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.GUI.MissionControl.Scripts;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class ExitToMainMenu : MonoBehaviour
    {
        public void OnClick()
        {
            // Saving is skipped when there is no world controller, or in running modes that do not
            // generate terrain.
            if (RuntimeGlobals.WorldController != null && RunningModeSpecifics.Can(ERunningModeSpecific.GenerateTerrain))
            {
                RuntimeGlobals.WorldController.Save();
            }

            if (MissionControlNavigator.Instance != null)
            {
                MissionControlNavigator.Instance.NavigateTowards(EMissionControlPage.None);
            }

            // Demo mode opens the demo mission selection page; every other mode opens the ship
            // page.
            if (RuntimeGlobals.DemoMode)
            {
                MainMenuNavigator.PageToLoad = EMainMenuPage.DemoMissionSelection;
            }
            else
            {
                MainMenuNavigator.PageToLoad = EMainMenuPage.SpaceShip;
            }

            NimbatusSceneManager.CustomLoadingText = string.Empty;

            RuntimeGlobals.IsGameLoading = true;
            RuntimeGlobals.FreezeGame = false;
            RuntimeGlobals.FreezeEnemies = false;
            RuntimeGlobals.IsMovementBlocked = false;
            RuntimeGlobals.TimeScale = 1;
            RuntimeGlobals.IsGamePaused = false;

            // Invoke finds Load by its string name, so renaming Load silently stops the scene
            // change.
            Invoke("Load", 0.1f);
        }

        public void Load()
        {
            NimbatusSceneManager.LoadScene("MainMenuScene");

            RuntimeGlobals.IsGameLoading = false;
            RuntimeGlobals.IsGameOver = false;
            RuntimeGlobals.IsGamePaused = false;
        }
    }
}
