/*
 * Adds terrain digging to an impact module: after the base damage and effects, each hit removes a
 * terrain sphere of radius 3 around the hit point. Direct impacts use DiggingStrenght, particle
 * impacts a tenth of it, and only when it is positive. Explosions always carve a sphere of
 * ExplosionRadius with strength 0.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World.Terrain.Common;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules
{
	public class DiggingModule : ImpactModule
	{
		public float DiggingStrenght;

		public override void TriggerImpact(GameObject go, Vector3 position, Quaternion rotation, Vector3 normal,
		                                   float modifier = 1)
		{
			base.TriggerImpact(go, position, rotation, normal, modifier);

			// A module with a strength of 0 or less still damages but leaves the terrain
			// untouched.
			if (DiggingStrenght > 0.0f)
			{
				TerrainModificationHelper.LerpRemoveTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain,
				                                                  position, 3, DiggingStrenght);
			}
		}

		public override void TriggerParticleImpact(GameObject go, Vector3 position, Vector3 normal)
		{
			base.TriggerParticleImpact(go, position, normal);

			if (DiggingStrenght > 0.0f)
			{
				// Particle hits dig at a tenth of the strength: 2.0 becomes 0.2.
				TerrainModificationHelper.LerpRemoveTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain,
				                                                  position, 3, DiggingStrenght * 0.1f);
			}
		}

		public override void TriggerExplosion(Vector3 position)
		{
			base.TriggerExplosion(position);
			// Unlike the two impact paths, this runs whatever the strength, using the explosion
			// radius.
			TerrainModificationHelper.LerpRemoveTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain,
			                                                  position, ExplosionRadius, 0.0f);
		}

		public override string GetDetailedTooltip()
		{
			string value = base.GetDetailedTooltip() + LabelHelper.NewLine;
			value += LabelHelper.White + "Strength: " + LabelHelper.Orange + DiggingStrenght;

			return value;
		}
	}
}
