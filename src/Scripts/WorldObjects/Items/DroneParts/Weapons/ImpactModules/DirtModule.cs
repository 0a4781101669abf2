/*
 * Adds terrain building to an impact module: after the base damage and effects, each hit adds a
 * sphere of the DirtType material around the hit point. The sphere's centre is shifted by 0.5 on
 * both x and y. Direct impacts use a radius of 3 and DirtStrength, particle impacts a tenth of the
 * strength, and explosions use ExplosionRadius with strength 0. Unlike DiggingModule, none of
 * these paths checks whether the strength is positive.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World.Terrain;
using Assets.Nimbatus.Scripts.World.Terrain.Common;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules
{
	public class DirtModule : ImpactModule
	{
		public NimbatusDirtType DirtType;
		public float DirtStrength;

		public override void TriggerImpact(GameObject go, Vector3 position, Quaternion rotation, Vector3 normal,
		                                   float modifier = 1)
		{
			base.TriggerImpact(go, position, rotation, normal, modifier);
			// DirtType is passed as its ushort value, the form LerpAddTerrainSphere takes for the
			// material.
			TerrainModificationHelper.LerpAddTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain,
			                                               (ushort)DirtType, position + new Vector3(0.5f, 0.5f, 0),
			                                               3, DirtStrength);
		}

		public override void TriggerExplosion(Vector3 position)
		{
			base.TriggerExplosion(position);
			// Runs after the base explosion, so hit objects are pushed and damaged before the dirt
			// sphere is added.
			TerrainModificationHelper.LerpAddTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain,
			                                               (ushort)DirtType, position + new Vector3(0.5f, 0.5f, 0),
			                                               ExplosionRadius, 0);
		}

		public override void TriggerParticleImpact(GameObject go, Vector3 position, Vector3 normal)
		{
			base.TriggerParticleImpact(go, position, normal);

			// Particle hits use a tenth of the strength: 4.0 becomes 0.4.
			TerrainModificationHelper.LerpAddTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain,
			                                               (ushort)DirtType, position + new Vector3(0.5f, 0.5f, 0),
			                                               3, DirtStrength * 0.1f);
		}

		public override string GetDetailedTooltip()
		{
			string value = base.GetDetailedTooltip() + LabelHelper.NewLine;
			value += LabelHelper.White + "Strength: " + LabelHelper.Orange + DirtStrength + LabelHelper.NewLine;
			// Shows the enum member's name as the type.
			value += LabelHelper.White + "Type: " + LabelHelper.Orange + DirtType;

			return value;
		}
	}
}
