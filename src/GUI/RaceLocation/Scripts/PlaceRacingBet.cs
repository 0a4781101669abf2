using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Races;
using UnityEngine;

namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public class PlaceRacingBet : MonoBehaviour
    {
        #region Methods
        
        public void OnClick()
        {
            if (StarmapManager.CurrentLocation is StarmapRaceLocation)
            {
                var race = StarmapManager.CurrentLocation as StarmapRaceLocation;
                // The amount is whatever the bet slider last set. The slider caps it at the lower
                // of credits and the maximum bet.
                SaveGameManager.RemoveCurrency(race.Bet);
            }
        }

        #endregion
    }
}
