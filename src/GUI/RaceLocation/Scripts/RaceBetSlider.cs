/*
 * Slider that sets the current race's bet as a share of the most the player may stake, which is
 * the lower of their credits and the race's maximum bet. Awake positions the slider from any
 * existing bet. Update writes race.Bet and the label whenever the slider moves.
 */
namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    using System;
    using Assets.Nimbatus.GUI.Common.Scripts;
    using Assets.Nimbatus.Scripts.Persistence;
    using Assets.Nimbatus.Scripts.Starmap;
    using Assets.Nimbatus.Scripts.Starmap.Races;
    using UnityEngine;

    public class RaceBetSlider : MonoBehaviour
    {
        #region Fields

        public UILabel DisplayLabel;

        private UISlider _slider;

        /// <summary>
        /// Starts at 0, so a nonzero value set in Awake counts as a change on the first Update.
        /// </summary>
        private float _currentValue;
        #endregion

        #region UnityMethods

        public void Awake()
        {
            this._slider = this.GetComponent<UISlider>();
            var race = StarmapManager.CurrentLocation as StarmapRaceLocation;

            if (race != null)
            {
                // This maps the existing bet back to 0..1 against the cap min(credits, maximum
                // bet), at least 1. For example, bet 50 with cap 200 gives 0.25.
                this._slider.value = 1f / Mathf.Max(1, Mathf.Min(SaveGameManager.Currency, race.MaximumBet)) * race.Bet;
            }
        }

        public void Update()
        {
            if (Math.Abs(this._slider.value - this._currentValue) > 0.0001f)
            {
                this._currentValue = this._slider.value;
                var race = StarmapManager.CurrentLocation as StarmapRaceLocation;

                if (race != null)
                {
                    // Truncated to int: a value of 0.5 with 150 credits and a maximum of 200 gives
                    // 75; with no credits the bet is 0.
                    race.Bet = (int)(this._currentValue * Mathf.Min(SaveGameManager.Currency, race.MaximumBet));
                    this.DisplayLabel.text = "Your bet: " + LabelHelper.Orange + race.Bet + " Credits";
                }
            }
        }

        #endregion
    }
}
