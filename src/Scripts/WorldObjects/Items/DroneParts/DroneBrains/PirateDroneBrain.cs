/*
 * Bomb skill: launches one gravity-affected BombProjectile from ShootingTransform along its right
 * axis, with the player's current velocity added.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using Assets.Nimbatus.Scripts.Common.Helpers;
using UnityEngine;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains.Weapons;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains
{
	public class PirateDroneBrain : DroneBrain
	{
		public SimpleProjectile BombProjectile;
		public Transform ShootingTransform;
		public float ProjectileSpeed;

		protected override void ActivateSkill()
		{
			this.CreateProjectile(this.ShootingTransform, this.ShootingTransform.right);
		}

		internal void CreateProjectile(Transform shootTransform, Vector3 direction)
		{
			// Flattened to the 2D plane so the projectile flies and faces within it.
			direction.z = 0;

			var projectile = Instantiate(this.BombProjectile, shootTransform.position, TransformHelper.Get2DRotationTowardsTarget(shootTransform.position, shootTransform.position + direction));

			if (projectile != null)
			{
				projectile.transform.position = shootTransform.position;
				projectile.transform.rotation = TransformHelper.Get2DRotationTowardsTarget(shootTransform.position, shootTransform.position + direction);

				projectile.Rigidbody.useGravity = true;

				// A velocity change, not a force: the normalized aim times fixedDeltaTime times
				// ProjectileSpeed, so speed 1000 at a 0.02 step adds 20 units/s on top of the
				// player's velocity. From ActivateSkill, direction is the right axis itself, so
				// the sum keeps that heading.
				projectile.Rigidbody.AddForce((shootTransform.right + direction).normalized * Time.fixedDeltaTime * ProjectileSpeed + RuntimeGlobals.NimbatusPlayer.Rigidbody.velocity, ForceMode.VelocityChange);
			}
		}

		public override void CleanUp()
		{
		}
	}
}
