/*
 * Timed projectile: Start sets its layer by side and schedules Explode after about LifeSpan.
 * Explode plays effects, then pushes and later damages every collider on the player collision
 * layers within ExplosionRadius. It also carves terrain, then hides and freezes the projectile
 * before destroying it two seconds later.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World.Terrain.Common;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.Common.Helpers;
using UnityEngine;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains.Weapons;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains.Weapons
{
	public class SimpleProjectile : NimbatusObject
	{
		public bool UsedByPlayer;
		public float LifeSpan;
		public ParticleSystem ExplosionParticleSystem;
		public string ExplosionSound;
		public float ExplosionRadius;
		public float Damage;

		public virtual void Start()
		{
			this.gameObject.layer = this.UsedByPlayer ? RuntimeGlobals.PlayerProjectileLayer : RuntimeGlobals.EnemyProjectileLayer;

			// Jitter of ±0.2 s: a LifeSpan of 3 explodes between 2.8 and 3.2 s.
			Invoke("Explode", LifeSpan + Random.Range(-0.2f, 0.2f));
		}

		public void Explode()
		{
			if (ExplosionParticleSystem != null)
			{
				var explosionParticleSystem = Instantiate(this.ExplosionParticleSystem, transform.position, transform.rotation);

				if (!string.IsNullOrEmpty(ExplosionSound)) {
					AudioController.Play(this.ExplosionSound, explosionParticleSystem.transform);
				}

				explosionParticleSystem.Play(true);
				Destroy(explosionParticleSystem.gameObject, explosionParticleSystem.duration);
			}

			var hits = Physics.OverlapSphere(transform.position, this.ExplosionRadius, RuntimeGlobals.PlayerCollisionLayerMask);

			foreach (var hit in hits)
			{
				StartCoroutine(PushBack(hit));
			}

			// Radius is truncated to an int: 2.7 carves 2.
			TerrainModificationHelper.LerpRemoveTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain, transform.position, (int) this.ExplosionRadius, 0);

			DestroyProjectile();
		}

		public void DestroyProjectile()
		{
			Collider.enabled = false;
			// Frozen and hidden rather than destroyed at once, because the PushBack coroutines run
			// on this object and need it alive past their 0.1 s wait.
			Rigidbody.isKinematic = true;

			float destroyDelay = 2f;

			foreach (var childRenderer in GetComponentsInChildren<Renderer>())
			{
				if (childRenderer != null)
				{
					childRenderer.enabled = false;
				}
			}

			this.StopActiveSoundLoop();

			Invoke("DestroyMe", destroyDelay);
		}

		public void DestroyMe()
		{
			// Stops any coroutine still pending, such as flocking on an AttackDrone.
			StopAllCoroutines();
			Destroy(gameObject);
		}

		private IEnumerator PushBack(Collider hit)
		{
			var go = hit.gameObject;

			// A zero radius skips the push.
			if (this.ExplosionRadius > 0 && hit.attachedRigidbody != null)
			{
				hit.attachedRigidbody.AddExplosionForce(5000, transform.position, this.ExplosionRadius);
			}

			yield return new WaitForSeconds(0.1f);

			// Delayed so the push comes before the damage; the target may have been destroyed
			// meanwhile.
			InflictDamage(go);
		}

		private void InflictDamage(GameObject go)
		{
			if (go != null)
			{
				go.SendMessage("TakeDamage", Damage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
