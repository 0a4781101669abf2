/*
 * Runs the start countdown of a race: it blocks movement, shows a counting label, then lifts the
 * block and starts the current race. Start sets the block and launches the coroutine. Update keeps
 * the countdown panel slid in only while movement stays blocked and the game is neither over nor
 * paused.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Races;
using UnityEngine;


namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public class StartRaceCountdown : MonoBehaviour
    {
        #region Fields
        public TweenPosition CountDownTween;
        public UILabel CountdownLabel;

        public int Countdown;
        #endregion

        #region UnityMethods

        public void Awake()
        {
            
        }

        public void Start()
        {
            RuntimeGlobals.IsMovementBlocked = true;
            CountDownTween.PlayForward();
            this.StartCoroutine(StartCountDown());
        }

        public void Update()
        {
            if (RuntimeGlobals.IsGameOver)
            {
                // Game over also lifts the movement block, whatever state the countdown is in.
                RuntimeGlobals.IsMovementBlocked = false;
                CountDownTween.PlayReverse();
            }
            else if (RuntimeGlobals.IsGamePaused)
            {
                CountDownTween.PlayReverse();
            }
            else if (RuntimeGlobals.IsMovementBlocked)
            {
                CountDownTween.PlayForward();
            }
            else
            {
                CountDownTween.PlayReverse();
            }
        }

        #endregion

        #region Methods

        public IEnumerator StartCountDown()
        {
            int currentCountDown = Countdown;
            CountdownLabel.text = currentCountDown.ToString();
            // With Countdown 3 the label reads 3 for two seconds (this wait plus the first loop
            // pass), then 2 and 1 for a second each, then GO! for 0.1 s: about 4.1 s in all.
            yield return new WaitForSeconds(1.0f);
            while (currentCountDown >= 0)
            {
                if (currentCountDown > 0)
                {
                    CountdownLabel.text = currentCountDown.ToString();
                    yield return new WaitForSeconds(1.0f);
                }
                else
                {
                    CountdownLabel.text = "GO!";
                    yield return new WaitForSeconds(0.1f);
                }

                currentCountDown--;
            }

            // Lifted only after GO!, which also makes Update slide the panel out.
            RuntimeGlobals.IsMovementBlocked = false;

            var race = StarmapManager.CurrentLocation as StarmapRaceLocation;

            if (race != null)
            {
                race.StartRace();
            }
        }

        #endregion
    }
}
