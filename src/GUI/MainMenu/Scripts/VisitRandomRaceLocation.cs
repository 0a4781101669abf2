/*
 * Picks a random race location and resets it to uncompleted default settings. It makes the
 * location current and selected, seeds it with a random number from 0 to 999 and saves it. With a
 * race track manager assigned it generates the track in place; otherwise it travels to the
 * location.
 */
using System;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Planets;
using Assets.Nimbatus.Scripts.Starmap.Races;
using Assets.Nimbatus.Scripts.Starmap.Races.RacetrackGeneration;
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    [UsedImplicitly]
    public class VisitRandomRaceLocation : MonoBehaviour
    {
        public RaceTrackManager RaceTrackManager;

        public void OnClick()
        {
            var random = new System.Random();
            var location = StarmapManager.GetRandomLocation<StarmapRaceLocation>(random);

            location.HasBeenCompleted = false;
            location.SetDefaultSettings();

            StarmapManager.CurrentLocation = location;
            StarmapManager.SelectedLocation = location;

            location.InitializeFromSeed(Random.Range(0, 1000));

            StarmapManager.SaveCurrentLocation();

            if (RaceTrackManager != null)
            {
                RaceTrackManager.Generate();
            }
            else
            {
                StarmapTravelManager.VisitCurrentLocation();
            }
        }
    }
}
