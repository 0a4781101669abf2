/*
 * Click handler that behaves differently in demo mode. There it launches the race directly with
 * the "Drone1" drone type, running the same DeleteLevel, MapToLoad and LoadScene steps as
 * LoadRaceScene. Outside demo mode it moves the race location UI to Page.
 */
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using UnityEngine;

namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public class GoToRaceDroneSelection : MonoBehaviour
    {
        #region Fields

        public ERaceLocationPage Page;
        #endregion

        #region UnityMethods

        public void OnClick()
        {
            if (RuntimeGlobals.DemoMode)
            {
                DronePartManager.ActiveDroneType = "Drone1";
    
                WorldController.DeleteLevel("Race");
                WorldController.MapToLoad = "Race";
                NimbatusSceneManager.LoadScene("RacingScene");
            }
            else
            {
                RaceLocationNavigator.Instance.NavigateTowards(this.Page);
            }
        }

        #endregion
    }
}
