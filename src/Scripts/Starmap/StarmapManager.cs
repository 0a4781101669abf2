using System.Linq;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Boss;
using Assets.Nimbatus.Scripts.Starmap.Planets;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace Assets.Nimbatus.Scripts.Starmap
{
    /// <summary>
    /// Represents the starmap with several locations.
    /// </summary>
    public class StarmapManager : MonoBehaviour
    {
        /// <summary>
        /// The filename to save
        /// </summary>
        private const string Filename = "CurrentLocation.nimbatusStarmap";
        
        /// <summary>
        /// Gets all known starmap locations.
        /// </summary>
        public static List<StarmapLocation> LocationPrefabs;

        /// <summary>
        /// Gets the travel fee of the starmap system.
        /// </summary>
        public static readonly int TravelFee = 50;

        /// <summary>
        /// Gets the current location of the Starmap.
        /// </summary>
        public static StarmapLocation CurrentLocation;

        /// <summary>
        /// Gets the currently selected location of the Starmap.
        /// </summary>
        public static StarmapLocation SelectedLocation;

        /// <summary>
        /// Contains the planet name list
        /// </summary>
        public static List<string> PlanetNames;

        /// <summary>
        /// Called when [enable].
        /// </summary>
        public void OnEnable()
        {
            SaveGameManager.GameSaved += SaveGameManager_GameSaved;
            SaveGameManager.GameLoaded += SaveGameManager_GameLoaded;
        }

        /// <summary>
        /// Called when [disable].
        /// </summary>
        public void OnDisable()
        {
            SaveGameManager.GameSaved -= SaveGameManager_GameSaved;
            SaveGameManager.GameLoaded -= SaveGameManager_GameLoaded;

            // This saves on disable when a game was loaded but never saved, so the current
            // location is not lost when the scene unloads.
            if (!SaveGameManager.HasBeenSaved && SaveGameManager.HasBeenLoaded)
            {
                SaveGameManager_GameSaved(null, null);
            }
        }

        /// <summary>
        /// Awakes this instance.
        /// </summary>
        public void Awake()
        {
            if (PlanetNames == null)
            {
                PlanetNames = new List<string>();
                var file = Resources.LoadAll<TextAsset>("StarMap").FirstOrDefault();
                if (file != null)
                {
                    var data = file.text.Split('\n');
                    foreach (var entry in data)
                    {
                        // Only lines of 4 to 7 characters become planet names. A trailing '\r'
                        // from CRLF files counts toward that length.
                        if( entry.Length >= 4 && entry.Length <= 7 )
                            PlanetNames.Add(entry);
                    }
                }
            }

            if (LocationPrefabs == null)
            {
                // Both lists are static and are loaded only once, on the first Awake; later scenes
                // reuse them.
                LocationPrefabs = Resources.LoadAll("StarMap", typeof(StarmapLocation)).OfType<StarmapLocation>().ToList();
            }
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        public void Start()
        {
            if (SaveGameManager.HasBeenLoaded)
            {
                SaveGameManager_GameLoaded(null, null);
            }
        }

        /// <summary>
        /// Gets the starmap location.
        /// </summary>
        /// <returns></returns>
        public static StarmapLocation GetRandomLocation(System.Random random)
        {
            // This is a weighted pick. For weights 10, 30 and 60, a roll of 35 passes the first
            // (35-10=25), then the second (25-30<0), so the second is chosen. If every weight is
            // 0, Next(0) returns 0 and the result is null.
            int totalProbability = LocationPrefabs.Sum(p => p.Probability);
            int cumulatedProbability = random.Next(totalProbability);

            return LocationPrefabs.FirstOrDefault(loc => (cumulatedProbability -= loc.Probability) < 0);
        }


        /// <summary>
        /// Gets the random location.
        /// </summary>
        /// <returns></returns>
        public static StarmapLocation GetRandomLocation<T>(System.Random random) where T : StarmapLocation
        {
            return LocationPrefabs.OfType<T>().ToList().RandomItem(random); 
        }

        /// <summary>
        /// Gets the random boss location.
        /// </summary>
        /// <param name="random">The random.</param>
        /// <returns></returns>
        public static StarmapLocation GetRandomBossLocation(System.Random random)
        {
            // Ordering by a fresh random key shuffles the list; the result is null if there are no
            // boss locations.
            return LocationPrefabs.OfType<StarmapBossLocation>().OrderBy(b=>random.Next()).FirstOrDefault();
        }

        /// <summary>
        /// Gets the prefab of a shown location, carrying the location's state.
        /// </summary>
        public static StarmapLocation GetLocationPrefab(StarmapLocation location)
        {
            var prefab = LocationPrefabs.First(l => l.UniqueId == location.UniqueId);
            if (prefab != location)
            {
                prefab.Initialize(location);
                prefab.InitializeFromSeed(location.Seed);
            }

            return prefab;
        }

        /// <summary>
        /// Loads the current location.
        /// </summary>
        public static void LoadCurrentLocation()
        {
            string filename = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), Filename);

            if (File.Exists(filename))
            {
                using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        string uniqueId = reader.ReadString();

                        // First throws if the saved id matches no prefab. The loaded state is
                        // written into the shared prefab instance.
                        CurrentLocation = LocationPrefabs.First(l=>l.UniqueId == uniqueId);
                        CurrentLocation.Load(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the current location.
        /// </summary>
        public static void SaveCurrentLocation()
        {
            if (CurrentLocation == null)
            {
                return;
            }

            var filename = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), Filename);

            using (FileStream stream = new FileStream(filename, FileMode.Create))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // The unique id is written before the location data, because
                    // LoadCurrentLocation reads it first to pick the prefab that will read the
                    // rest.
                    writer.Write(CurrentLocation.UniqueId);

                    CurrentLocation.Save(writer);
                }
            }
        }

        /// <summary>
        /// Handles the GameLoaded event of the SaveGameManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void SaveGameManager_GameLoaded(object sender, EventArgs e)
        {
            LoadCurrentLocation();

            if (CurrentLocation != null)
            {
                // The generator is rebuilt from the loaded seed so that neighbour generation
                // repeats the saved map.
                CurrentLocation.InitializeFromSeed(CurrentLocation.Seed);
            }
        }

        /// <summary>
        /// Handles the GameSaved event of the SaveGameManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void SaveGameManager_GameSaved(object sender, EventArgs e)
        {
            SaveCurrentLocation();
        }
    }
}
