/*
 * Picks a random planet location from the star map and resets it to uncompleted default settings.
 * It seeds the location with a random number from 0 to 999, activates its settings and saves it as
 * both the current and selected location. It then travels there; with NoSceneLoad set, it only
 * regenerates the terrain image if one is assigned.
 */
using System;
using Assets.Nimbatus.GUI.PlanetLocation.Scripts;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Planets;
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    [UsedImplicitly]
    public class VisitRandomPlanetLocation : MonoBehaviour
    {
        public GenerateTerrainImage TerrainImage;
        public bool NoSceneLoad;

        public void OnClick()
        {
            var random = new System.Random();
            var location = (StarmapPlanet)StarmapManager.GetRandomLocation<StarmapPlanet>(random);

            location.HasBeenCompleted = false;
            location.SetDefaultSettings();
            // The System.Random instance only chooses the location; the seed comes from Unity's
            // generator, whose integer Range excludes 1000.
            location.InitializeFromSeed(Random.Range(0, 1000));
            location.ActivatePlanetSettings();

            StarmapManager.CurrentLocation = location;
            StarmapManager.SelectedLocation = location;
            StarmapManager.SaveCurrentLocation();

            if (!NoSceneLoad)
            {
                StarmapTravelManager.VisitCurrentLocation();
            }
            else if (TerrainImage != null)
            {
                TerrainImage.Generate();
            }
        }
    }
}
