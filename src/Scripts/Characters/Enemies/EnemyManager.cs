/*
 * Loads enemy prefabs and enemy part prefabs from "Enemies" into static caches and hands out
 * random part prefabs. Parts are grouped by climate zone, and a zone with no parts gets no key, so
 * lookups for it return null. Both lookups filter by part type and faction, and the second also by
 * fit to a parent attach point. The pick is drawn from the caller's generator, so a seeded
 * generator repeats its choices.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using Assets.Nimbatus.Scripts.World.Terrain;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies
{
    public class EnemyManager : MonoBehaviour
    {
        public static List<Enemy> EnemyCache = new List<Enemy>();
        public static Dictionary<NimbatusTerrainClimateZoneType, List<EnemyPart>> EnemyPartCache = new Dictionary<NimbatusTerrainClimateZoneType, List<EnemyPart>>();

        public void Awake()
        {
            LoadAllEnemies();
        }

        private void LoadAllEnemies()
        {
            // The caches are static and outlive the component, so a later Awake skips loading once
            // enemies are cached.
            if (EnemyCache.Count > 0) return;

            EnemyCache = Resources.LoadAll("Enemies", typeof(Enemy)).OfType<Enemy>().ToList();
            var enemyParts = Resources.LoadAll("Enemies", typeof(EnemyPart)).OfType<EnemyPart>().ToList();

            foreach (NimbatusTerrainClimateZoneType zone in System.Enum.GetValues(typeof(NimbatusTerrainClimateZoneType)))
            {
                // For example, the Snow entry receives every loaded part whose ClimateZone is
                // Snow.
                var parts = enemyParts.Where(ep => ep.ClimateZone == zone).ToList();
                if (parts.Count > 0)
                {
                    EnemyPartCache.Add(zone, parts);
                }
            }
        }

        public static EnemyPart GetPart(EnemyPartType partType, NimbatusTerrainClimateZoneType zoneType, EFactionType faction, System.Random randomGenerator)
        {
            if (EnemyPartCache.ContainsKey(zoneType))
            {
                var parts = EnemyPartCache[zoneType].Where(p => p.PartType == partType && p.Faction == faction).ToList();

                return parts.RandomItem(randomGenerator);
            }

            return null;
        }

        public static UnityEngine.Object GetPart(EnemyPartType partType, NimbatusTerrainClimateZoneType zoneType, EFactionType faction, System.Random randomGenerator, EnemyPartAttachPoint parentAttachPoint)
        {
            if (EnemyPartCache.ContainsKey(zoneType))
            {
                var parts =
                    EnemyPartCache[zoneType].Where(p => p.CanDock(parentAttachPoint) && p.PartType == partType && p.Faction == faction).ToList();

                return parts.RandomItem(randomGenerator);
            }

            return null;
        }
    }
}
