/*
 * Click handler for drone selection. In demo mode it skips selection, forcing the "Drone1" drone
 * type and starting a new game; otherwise it moves the planet location UI to Page.
 */
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using UnityEngine;

namespace Assets.Nimbatus.GUI.PlanetLocation.Scripts
{
    public class GoToDroneSelection : MonoBehaviour
    {
        #region Fields

        public EPlanetLocationPage Page;
        #endregion

        #region UnityMethods

        public void OnClick()
        {
            if (RuntimeGlobals.DemoMode)
            {
                DronePartManager.ActiveDroneType = "Drone1";
                
                WorldController.StartNewGame();
            }
            else
            {
                PlanetLocationNavigator.Instance.NavigateTowards(Page);
            }
        }

        #endregion
    }
}
