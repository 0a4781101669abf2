using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.GUI.Common.Scripts;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Starmap
{
    /// <summary>
    /// Represents a location in the universe. 
    /// </summary>
    public class StarmapLocation : MonoBehaviour
    {
        /// <summary>
        /// Gets the unique id of this location.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        public string UniqueId;

        /// <summary>
        /// Indicates whether this location has already been completed.
        /// </summary>
        internal bool HasBeenCompleted;

        /// <summary>
        /// Gets the name of this location.
        /// </summary>
        public string Name;

        /// <summary>
        /// Gets the description (MultiLineString) of this location.
        /// </summary>
        [Multiline(5)]
        public string Description;

        /// <summary>
        /// Gets the probability of this location.
        /// </summary>
        public int Probability;

        /// <summary>
        /// Gets the name of the scene this location represents.
        /// </summary>
        public string LocationSceneName;

        /// <summary>
        /// Gets the number of iterations.
        /// </summary>
        internal int NumberOfIterations = 1;
        
        /// <summary>
        /// The velocity of the graph
        /// </summary>
        internal Vector2 GraphVelocity;

        /// <summary>
        /// The position of the graph
        /// </summary>
        internal Vector2 GraphPosition;

        /// <summary>
        /// The current iteration of this location. 
        /// </summary>
        internal int CurrentIteration;

        /// <summary>
        /// If true awaits destruction. The Starmap may not be initializable.
        /// </summary>
        internal bool AwaitsDestruction;

        /// <summary>
        /// Gets all known locations.
        /// </summary>
        internal static List<StarmapLocation> AllLocations = new List<StarmapLocation>();

        /// <summary>
        /// Gets a list of links to all adjacent locations.
        /// </summary>
        internal List<StarmapLocationLink> LocationLinks;
        
        /// <summary>
        /// The seed for random generation
        /// </summary>
        internal int Seed;

        /// <summary>
        /// The random generator for this system.
        /// </summary>
        internal System.Random RandomGenerator;

        /// <summary>
        /// Initializes this instance from the specified seed.
        /// </summary>
        /// <param name="seed">The seed to use.</param>
        public virtual void InitializeFromSeed(int seed)
        {
            // The same seed always yields the same generator sequence, so neighbour count and
            // neighbour seeds are reproducible for a given location.
            Seed = seed;
            RandomGenerator = new System.Random(seed);
        }

        /// <summary>
        /// This method is being called from the display starmap instance since awake is called to early on.
        /// </summary>
        public virtual void InitializeDisplay()
        {
            // Links are recreated here, so any links from a previous display are dropped;
            // AllLocations is appended to without a check, so calling this twice registers the
            // location twice.
            LocationLinks = new List<StarmapLocationLink>();
            AllLocations.Add(this);

            if (StarmapManager.CurrentLocation == this)
            {
                StarmapManager.SelectedLocation = this;
            }

            // Locations beyond the first ring (iteration 2 and up) are shown at half size with
            // clicks disabled, so only the centre and its direct neighbours can be selected.
            if (CurrentIteration > 1)
            {
                GetComponent<Collider>().enabled = false;
                transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            else
            {
                GetComponent<Collider>().enabled = true;
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }

            // Recursion stops once a location reaches NumberOfIterations; with the default of 1
            // the centre location generates no neighbours at all.
            if (CurrentIteration < NumberOfIterations)
            {
                GenerateNeighbours();
            }
        }

        /// <summary>
        /// Generates neighbour locations.
        /// </summary>
        private void GenerateNeighbours()
        {
            // Next's upper bound is exclusive, so each location gets 2 to 5 neighbours. The
            // generator must be set by InitializeFromSeed before this runs.
            var count = RandomGenerator.Next(2, 6);

            for (var i = 0; i < count; i++)
            {
                // Neighbour seeds lie in 0..999, so distinct locations can share a seed and
                // therefore generate identical subtrees.
                var seed = RandomGenerator.Next(0, 1000);

                var randomLocation = DisplayStarmap.Instance.InstantiateRandomLocation(seed);
                randomLocation.CurrentIteration = CurrentIteration + 1;
                randomLocation.transform.parent = transform.parent;

                // Seeding must come before InitializeDisplay, because InitializeDisplay may call
                // GenerateNeighbours, which draws from RandomGenerator.
                randomLocation.InitializeFromSeed(seed);
                randomLocation.InitializeDisplay();

                var link = Instantiate(DisplayStarmap.Instance.LinkPrefab);

                // The link belongs to the neighbour and points back to this location, so
                // GetNeighbourLocations on a neighbour returns its parent, not its children.
                link.transform.parent = randomLocation.transform;
                link.StartLocation = randomLocation;
                link.EndLocation = this;

                randomLocation.LocationLinks.Add(link);
            }
        }

        /// <summary>
        /// Is called when this location was clicked.
        /// </summary>
        public void OnClick()
        {
            StarmapManager.SelectedLocation = this;
        }

        /// <summary>
        /// Gets all linked neighbour locations.
        /// </summary>
        public List<StarmapLocation> GetNeighbourLocations()
        {
            var neighbours = new List<StarmapLocation>();

            // Only links stored on this location count; since links are added to the child, a
            // location reports just the location it was generated from.
            foreach (var link in LocationLinks)
            {
                neighbours.Add(link.EndLocation);
            }

            return neighbours;
        }

        /// <summary>
        /// Is being called when this location should show it's tooltip.
        /// </summary>
        /// <param name="show">if true the tooltip is being shown, otherwise it's removed.</param>
        public void OnTooltip(bool show)
        {
            string tooltip = GetTooltip();

            // The tooltip is shown first and cleared afterwards when show is false, so hiding
            // always ends with an empty tooltip.
            UITooltip.Show(tooltip);

            if (!show)
            {
                UITooltip.Show(null);
            }
        }

        /// <summary>
        /// Gets the tooltip.
        /// </summary>
        /// <returns></returns>
        public virtual string GetTooltip()
        {
            return Name + LabelHelper.White;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns></returns>
        public virtual string GetDescription()
        {
            return Description;
        }

        /// <summary>
        /// Assigns the values from the specified instance.
        /// </summary>
        /// <param name="location">The location.</param>
        public virtual void Initialize(StarmapLocation location)
        {
            // Only Seed and HasBeenCompleted are copied, the same two fields that Save and Load
            // persist.
            Seed = location.Seed;
            HasBeenCompleted = location.HasBeenCompleted;
        }

        /// <summary>
        /// Save method
        /// </summary>
        /// <param name="writer">The writer to use.</param>
        public virtual void Save(BinaryWriter writer)
        {
            // The field order here must match Load exactly; subclasses that override this should
            // call base first so the order stays aligned.
            writer.Write(Seed);
            writer.Write(HasBeenCompleted);
        }

        /// <summary>
        /// Load method
        /// </summary>
        /// <param name="reader">The reader to use.</param>
        public virtual void Load(BinaryReader reader)
        {
            Seed = reader.ReadInt32();
            HasBeenCompleted = reader.ReadBoolean();
        }

        /// <summary>
        /// Sets the default settings for this location.
        /// </summary>
        public virtual void SetDefaultSettings()
        {
        }
    }
}
