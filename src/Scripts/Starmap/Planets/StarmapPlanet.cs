/*
 * Builds a starmap planet from a seed, giving it a difficulty level, a mission, a name and a
 * colour from a chosen climate zone. InitializeDisplay applies that colour, and
 * ActivatePlanetSettings copies seed, level and mission into WorldController's static settings.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Planets
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Common.Helpers;
	using GUI.Common.Scripts;
	using World;
	using World.Missions;
	using World.Terrain;
	using UnityEngine;
	using Random = System.Random;

	public class StarmapPlanet : StarmapLocation
	{
		public tk2dSprite PlanetSprite;
		internal DifficultyLevel Level;
		internal PlanetaryMission Mission;
		internal Color PlanetColor;

		internal static Dictionary<NimbatusTerrainClimateZoneType, NimbatusTerrainClimateZone> ClimateZones;

		public override void InitializeFromSeed(int seed)
		{
			base.InitializeFromSeed(seed);

			// Level, mission and name all draw from RandomGenerator in this order, so the order is
			// part of what a seed produces.
			Level = DifficultyLevelHelper.GetRandomDifficultyLevel(RandomGenerator);
			Mission = PlanetaryMissionManager.GetRandomMission(RandomGenerator, Level);
			Mission.Location = this;

			Name = "Planet " + StringHelper.GenerateRandomName(StarmapManager.PlanetNames, 4, RandomGenerator);

			// The zone table is static and built only once, from resources marked IsUsed. Two
			// zones with the same ZoneType would make Add throw.
			if (ClimateZones == null)
			{
				var zones = Resources.LoadAll("ClimateZones", typeof(NimbatusTerrainClimateZone)).OfType<NimbatusTerrainClimateZone>().Where(c => c.IsUsed);

				ClimateZones = new Dictionary<NimbatusTerrainClimateZoneType, NimbatusTerrainClimateZone>();

				foreach (var climateZone in zones)
				{
					ClimateZones.Add(climateZone.ZoneType, climateZone);
				}
			}

			// A separate generator seeded with the planet seed orders the zone keys and takes the
			// first, so a seed picks the same zone from the same zone set. With no zones, the
			// lookup below throws KeyNotFoundException.
			var rnd = new Random(seed);

			var planetZone = ClimateZones.Keys.OrderBy(x => rnd.Next()).Take(1).ToList().FirstOrDefault();

			PlanetColor = ClimateZones[planetZone].ClimateZoneColor;
		}

		public override void InitializeDisplay()
		{
			base.InitializeDisplay();

			// Uses PlanetColor, so InitializeFromSeed must run first.
			PlanetSprite.color = PlanetColor;
		}

		public void ActivatePlanetSettings()
		{
			WorldController.Seed = Seed;
			WorldController.DifficultyLevel = Level;
			WorldController.HasBeenGenerated = true;
			WorldController.Mission = Mission;
		}

		public override string GetDescription()
		{
			var desc = base.GetDescription();

			desc += LabelHelper.Grey + "Risk Level: " + LabelHelper.White + LabelHelper.GetColorEncoding(Level) + Level + LabelHelper.NewLine;
			desc += LabelHelper.White + Mission.GetDescription();

			return desc;
		}
	}
}
