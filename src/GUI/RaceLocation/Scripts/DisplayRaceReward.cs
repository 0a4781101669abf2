/*
 * Shows the current race's reward status text each frame; when the current location is not a race,
 * the label keeps its previous text.
 */
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Races;
using UnityEngine;

namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public class DisplayRaceReward : MonoBehaviour
    {
        #region Fields

        public UILabel Label;

        #endregion

        #region UnityMethods

        public void Update()
        {
            var race = StarmapManager.CurrentLocation as StarmapRaceLocation;
            if (race != null)
            {
                Label.text = race.GetRewardStatusText();
            }            
        }

        #endregion
    }
}
