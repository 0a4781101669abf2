/*
 * Loads every Technology asset from the Technology resources folder and tracks which are unlocked.
 * It saves that state as a binary list and rebuilds a directed graph whose edges run from each
 * technology to its parents. The static dictionary and graph are shared with the display code.
 * LoadTechnologyCache must fill the dictionary before LoadFromFile looks entries up in it, and
 * UpdateGraph reads it afterwards. Research checks go through HasBeenResearched, which treats
 * None, a null array and starting technologies as researched.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules;
using NGenerics.DataStructures.General;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Technology
{
    public class TechnologyManager : SaveableMonobehaviour<TechnologyManager>
    {
        public static Technology SelectedTechnology;

        public static Dictionary<ETechnology, Technology> TechnologyNodes;

        public static Graph<Technology> TechnologyGraph;

        internal override string Filename
        {
            get
            {
                return "Technology.nimbatusTechnologyTree";
            }
        }

        private void LoadTechnologyCache()
        {
            TechnologyNodes = new Dictionary<ETechnology, Technology>();

            // true makes the graph directed, so a vertex's emanating edges lead only to its
            // parents.
            TechnologyGraph = new Graph<Technology>(true);

            var objects = Resources.LoadAll("Technology", typeof(Technology)).OfType<Technology>().ToList();

            foreach (var o in objects)
            {
                if (o.StartingTechnology)
                {
                    o.Unlocked = true;
                }
                else
                {
                    o.Unlocked = false;
                }
                // Two assets with the same TechnologyType make Add throw.
                TechnologyNodes.Add(o.TechnologyType, o);
            }
        }

        protected override void PreLoad()
        {
            LoadTechnologyCache();
        }

        protected override void PostLoad()
        {
            UpdateGraph();
        }

        protected override void LoadFromFile(BinaryReader reader)
        {
            // Layout: an Int32 count, then per entry an Int32 technology value and a Boolean,
            // matching SaveToFile.
            var count = reader.ReadInt32();

            for (int j = 0; j < count; j++)
            {
                var tech = reader.ReadInt32();
                var unlocked = reader.ReadBoolean();

                // Unknown values from the file are skipped. Technologies missing from the file
                // keep the default set by LoadTechnologyCache.
                var technologyNode = TechnologyNodes.FirstOrDefault(t => (int)t.Key == tech).Value;
                if (technologyNode != null)
                {
                    technologyNode.Unlocked = unlocked;
                }
            }
        }

        protected override void SaveToFile(BinaryWriter writer)
        {
            writer.Write(TechnologyNodes.Count());
            foreach (var technologyNode in TechnologyNodes)
            {
                writer.Write((int)technologyNode.Key);
                writer.Write(technologyNode.Value.Unlocked);
            }
        }

        private static void UpdateGraph()
        {
            TechnologyGraph.Clear();

            foreach (var technology in TechnologyNodes.Values)
            {
                TechnologyGraph.AddVertex(technology);
            }

            // ToList snapshots the vertices before edges are added.
            foreach (var vertex in TechnologyGraph.Vertices.ToList())
            {
                foreach(var parentVertex in GetParentTechnologies(vertex.Data))
                {
                    // Edges go from the child to each of its parents.
                    TechnologyGraph.AddEdge(vertex, parentVertex);
                }
            }
        }

        public static List<Vertex<Technology>> GetParentTechnologies(Technology technology)
        {
            // A parent type with no loaded asset yields no vertex.
            return TechnologyGraph.Vertices.Where(v => technology.ParentTechnologyTypes.Contains(v.Data.TechnologyType)).ToList();
        }

        public static bool ResearchTechnology(Technology technology)
        {
            // Only parents are checked, not item requirements or currency. An already unlocked
            // technology still returns true, and Unlock charges nothing again.
            if(HasBeenResearched(technology.ParentTechnologyTypes))
            {
                technology.Unlock();
                return true;
            }
            return false;
        }

        public static bool HasBeenResearched(ETechnology[] technologies)
        {
            if (technologies == null)
            {
                return true;
            }

            // An empty array gives true; once one type fails, the later calls are short-circuited.
            return technologies.Aggregate(true, (current, tech) => current && HasBeenResearched(tech));
        }

        public static bool HasBeenResearched(ETechnology technology)
        {
            if (technology == ETechnology.None)
                return true;

            if(!TechnologyNodes.ContainsKey(technology))
            {
                return false;
            }
            // Starting technologies count as researched even if a save marked them locked.
            return TechnologyNodes[technology].Unlocked || TechnologyNodes[technology].StartingTechnology;
        }
    }
}
