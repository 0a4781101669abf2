using System.Linq;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Starmap
{
    /// <summary>
    /// Shows the star map around the current location: a copy of the current location in the
    /// middle, and the neighbours its seed generates, ring by ring, up to NumberOfIterations.
    /// </summary>
    public class DisplayStarmap : MonoBehaviour
    {
        public static DisplayStarmap Instance;

        public StarmapLocationLink LinkPrefab;
        public StarmapLocationBorder BorderPrefab;
        public Color SelectedColor = Color.white;
        public Color SelectedColorOutOfRange = Color.grey;
        public Color InRangeColor = Color.green;
        public Color OutOfRangeColor = Color.red;
        public int NumberOfIterations = 2;

        /// <summary>
        /// How far apart the rings of locations are.
        /// </summary>
        public float RingDistance = 10f;

        public void Awake()
        {
            Instance = this;
        }

        public void Start()
        {
            if (StarmapManager.CurrentLocation != null)
            {
                ShowStarmap();
            }
        }

        public void ShowStarmap()
        {
            StarmapLocation.AllLocations.Clear();
            var current = StarmapManager.CurrentLocation;
            var center = Instantiate(current, transform.position, Quaternion.identity);
            center.Initialize(current);
            center.transform.parent = transform;
            StarmapManager.CurrentLocation = center;
            center.CurrentIteration = 0;
            center.InitializeFromSeed(current.Seed);
            center.NumberOfIterations = NumberOfIterations;
            center.InitializeDisplay();

            // The rings are laid out around the centre, and each location gets its border.
            foreach (var ring in StarmapLocation.AllLocations.GroupBy(l => l.CurrentIteration))
            {
                var locations = ring.ToList();
                for (var i = 0; i < locations.Count; i++)
                {
                    var angle = 2f * Mathf.PI * i / locations.Count;
                    var distance = ring.Key * RingDistance;
                    locations[i].transform.position = transform.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * distance;
                    if (BorderPrefab != null)
                    {
                        var border = Instantiate(BorderPrefab, locations[i].transform.position, Quaternion.identity);
                        border.transform.parent = locations[i].transform;
                        border.SetLocation(locations[i]);
                    }
                }
            }
        }

        /// <summary>
        /// A new location of a kind drawn by the seed; neighbours are generated deeper than the
        /// centre only up to NumberOfIterations.
        /// </summary>
        public StarmapLocation InstantiateRandomLocation(int seed)
        {
            var prefab = StarmapManager.GetRandomLocation(new System.Random(seed));
            var location = Instantiate(prefab);
            location.NumberOfIterations = NumberOfIterations;
            return location;
        }
    }
}
