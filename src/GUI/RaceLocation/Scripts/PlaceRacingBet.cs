using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Races;
using UnityEngine;

namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public class PlaceRacingBet : MonoBehaviour
    {
        #region Methods
        
        private bool _hasBeenPlaced;

        public void OnClick()
        {
            if (StarmapManager.CurrentLocation is StarmapRaceLocation)
            {
                var race = StarmapManager.CurrentLocation as StarmapRaceLocation;
                // The amount is whatever the bet slider last set. The slider caps it at the lower
                // of credits and the maximum bet; a bet is placed once and only when affordable.
                if (!_hasBeenPlaced && SaveGameManager.HasEnoughCurrency(race.Bet))
                {
                    SaveGameManager.RemoveCurrency(race.Bet);
                    SaveGameManager.SaveGame();
                    _hasBeenPlaced = true;
                }
            }
        }

        #endregion
    }
}
