/*
 * Repair skill: plays a particle effect and restores the active root part of the player's drone
 * through DronePartManager.
 */
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains
{
	public class RepairDroneBrain : DroneBrain
	{
		public ParticleSystem RepairParticleSystem;

		protected override void ActivateSkill()
		{
			if (this.RepairParticleSystem != null)
			{
				var repairParticleSystem = Instantiate(this.RepairParticleSystem, transform.position, transform.rotation);
				// Parented to the player so the effect moves with the drone until destroyed.
				repairParticleSystem.transform.parent = RuntimeGlobals.NimbatusPlayer.transform;

				repairParticleSystem.Play(true);
				Destroy(repairParticleSystem.gameObject, repairParticleSystem.duration);
			}

			DronePartManager.RepairDrone(DronePartManager.ActiveRootDronePart);
		}

		public override void CleanUp()
		{
		}
	}
}
