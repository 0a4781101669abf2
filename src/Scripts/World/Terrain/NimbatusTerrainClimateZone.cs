/*
 * Holds a climate zone's foreground materials, color and type, and on Init picks from the global
 * world object cache the terrain objects that match this zone or are marked for all zones. It
 * splits them into foreground and background arrays.
 */
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain
{
    public class NimbatusTerrainClimateZone : MonoBehaviour
    {
        public Material[] ForegroundMaterials;
        public Color ClimateZoneColor;
        internal WorldTerrainObject[] ForeGroundTerrainObjects;
        
        internal WorldTerrainObject[] BackgroundTerrainObjects;
        public NimbatusTerrainClimateZoneType ZoneType;
        public bool IsUsed = false;

        public void Init()
        {
            // Init must run after RuntimeGlobals.WorldObjectCache is filled. Both arrays are
            // snapshots taken by ToArray, so later changes to the cache are not seen until Init
            // runs again.
            this.ForeGroundTerrainObjects = RuntimeGlobals.WorldObjectCache.OfType<WorldTerrainObject>().Where(lo => lo.ClimateZone == this.ZoneType || lo.AllClimateZones).Where(i => i.Background == false).ToArray();
            this.BackgroundTerrainObjects = RuntimeGlobals.WorldObjectCache.OfType<WorldTerrainObject>().Where(lo => lo.ClimateZone == this.ZoneType || lo.AllClimateZones).Where(i => i.Background).ToArray();
        }
    }
}
