/*
 * Decides whether a placeable object goes at a position, filtered by climate zone unless
 * AllClimateZones is set.
 */
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.World.Terrain;
using UnityEngine;
using Random = System.Random;

namespace Assets.Nimbatus.Scripts.WorldObjects
{
    public class PlaceableWorldObject : NimbatusWorldObject
    {
        public float Probability;
        public NimbatusTerrainClimateZoneType ClimateZone;
        public bool AllClimateZones = true;

        public bool ShouldBePlaced(Vector3 v, int id)
        {
            if (AllClimateZones == false && RuntimeGlobals.WorldController.ClimateZoneManager.GetClimateZone(v).ZoneType != ClimateZone)
            {
                return false;
            }
            
            // Seeding from the truncated coordinates, the id and the world seed makes the answer
            // repeat for the same spot and seed; the int products wrap rather than throw in the
            // default unchecked context.
            var prng = new Random((int)v.x * 73856093 ^ (int)v.y * 19349663 ^ (id + WorldController.Seed));
            return prng.Next(0, 100) < Probability;
        }
    }
}
