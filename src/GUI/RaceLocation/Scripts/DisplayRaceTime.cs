/*
 * Shows the elapsed race time in seconds while a race runs and slides the panel away once it
 * stops; nothing changes after game over or while movement is blocked.
 */
using System;
using System.Globalization;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Races;
using UnityEngine;

namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public class DisplayRaceTime : MonoBehaviour
    {
        #region Fields

        public UILabel Label;
        public TweenPosition PositionTween;
        #endregion

        #region UnityMethods

        public void Update()
        {
            var race = StarmapManager.CurrentLocation as StarmapRaceLocation;

            if (race != null && !RuntimeGlobals.IsGameOver && !RuntimeGlobals.IsMovementBlocked)
            {
                if (race.IsRunning)
                {
                    PositionTween.PlayForward();
                    // Elapsed time since StartTime, rounded to one decimal: 12.34 becomes 12.3 and
                    // is shown as "12.3s".
                    var span = Math.Round(Time.time - race.StartTime, 1);
                    // Invariant culture keeps a dot as the decimal separator on every locale.
                    var timeString = span.ToString("0.0", CultureInfo.InvariantCulture);
                    this.Label.text = (timeString + "s");
                }
                else
                {
                    PositionTween.PlayReverse();
                }
            }
        }

        #endregion
    }
}
