/*
 * Swarm skill: each activation removes the previous swarm and spawns NumberOfDrones AttackDrones
 * at the brain. A repeating UpdateFlock averages the live drones' positions and velocities into
 * FlockCenter and FlockVelocity, which every drone reads when steering.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains.Weapons;
using System.Collections.Generic;
using UnityEngine;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains
{
	public class PoliceDroneBrain : DroneBrain
	{
		public int NumberOfDrones = 10;
		public AttackDrone DronePrefab;

		internal Vector3 FlockCenter;
		internal Vector3 FlockVelocity;

		internal List<AttackDrone> Drones;

		protected override void ActivateSkill()
		{
			CleanUp();

			Drones = new List<AttackDrone>();

			for (int i = 0; i < NumberOfDrones; i++)
			{
				var drone = Instantiate(this.DronePrefab, transform.position, transform.rotation);
				// Back-reference the drone uses to read the flock averages.
				drone.DroneBrain = this;

				this.Drones.Add(drone);
			}

			// Flock averages are refreshed at a random interval between 0.1 and 0.25s, by one
			// repeating call whatever the number of activations.
			CancelInvoke("UpdateFlock");
			InvokeRepeating("UpdateFlock", 0.0f, Random.Range(0.1f, 0.25f));
		}

		public void UpdateFlock()
		{
			Vector3 center = Vector3.zero;
			Vector3 velocity = Vector3.zero;

			if (Drones != null)
			{
				var activeDrones = 0;

				foreach (var drone in Drones)
				{
					if (drone != null)
					{
						center += drone.transform.position;
						velocity += drone.Rigidbody.velocity;

						activeDrones++;
					}
				}

				// With every drone destroyed the last averages are kept; otherwise two drones at
				// (0,0,0) and (4,2,0) give a center of (2,1,0).
				if (activeDrones > 0)
				{
					FlockCenter = center / activeDrones;
					FlockVelocity = velocity / activeDrones;
				}
			}
		}

		public override void CleanUp()
		{
			if (Drones != null)
			{
				foreach (var drone in Drones)
				{
					if (drone != null)
					{
						Destroy(drone.gameObject);
					}
				}

				// The list object stays, so UpdateFlock keeps running over an empty list.
				Drones.Clear();
			}
		}
	}
}
