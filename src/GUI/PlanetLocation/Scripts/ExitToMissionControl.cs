/*
 * Leaves a planet location by loading a scene on click. Normally that is mission control; in demo
 * mode it is the main menu, with its page preset to demo mission selection.
 */
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.PlanetLocation.Scripts
{
    public class ExitToMissionControl : MonoBehaviour
    {
        #region Methods
        
        public void OnClick()
        {
            if (!RuntimeGlobals.DemoMode)
            {
                NimbatusSceneManager.LoadScene("MissionControlScene");
            }
            else
            {
                MainMenuNavigator.PageToLoad = EMainMenuPage.DemoMissionSelection;
                NimbatusSceneManager.LoadScene("MainMenuScene");
            }
        }

        #endregion
    }
}
