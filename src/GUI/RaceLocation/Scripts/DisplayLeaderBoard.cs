/*
 * Shows the player's place in a running race as "position / count" and slides the panel away when
 * the race is not running.
 */
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Races;
using UnityEngine;

namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public class DisplayLeaderBoard : MonoBehaviour
    {
        #region Fields

        public UILabel Label;
        public TweenPosition PositionTween;
        #endregion

        #region UnityMethods

        public void Update()
        {
            var race = StarmapManager.CurrentLocation as StarmapRaceLocation;
            // Outside a race, after game over or while movement is blocked, neither the tween nor
            // the label is touched.
            if (race != null && !RuntimeGlobals.IsGameOver && !RuntimeGlobals.IsMovementBlocked)
            {
                if (race.IsRunning)
                {
                    PositionTween.PlayForward();
                    var sortedCompetitors = race.GetRaceCompetitorsSorted();
                    // IndexOf is zero-based, so the leader shows 1; with 5 competitors and the
                    // player third, the label reads "3 / 5".
                    var position = sortedCompetitors.ToList().IndexOf(RuntimeGlobals.NimbatusPlayer.transform) + 1;
                    this.Label.text = position + " / " + sortedCompetitors.Count();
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
