/*
 * Shows the current race's reward levels each frame and does nothing when the current location is
 * not a race.
 */
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Races;
using UnityEngine;

namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public class DisplayRaceRewards : MonoBehaviour
    {
        #region Fields

        public UILabel Label;

        #endregion

        #region UnityMethods

        public void Update()
        {
            if (StarmapManager.CurrentLocation is StarmapRaceLocation)
            {
                // The is check above guarantees this cast succeeds.
                var location = StarmapManager.CurrentLocation as StarmapRaceLocation;
                Label.text = location.GetRewardLevels();
            }            
        }

        #endregion
    }
}
