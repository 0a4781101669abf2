/*
 * Nova skill: spawns a short-lived particle effect, then finds every collider on the player
 * collision layers within NovaRadius. Each one is pushed outward and, after 0.1 seconds, sent
 * damage and the ImpactModule effect.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using UnityEngine;
using System.Collections;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains
{
	public class NovaDroneBrain : DroneBrain
	{
		public float NovaRadius;
		public ImpactModule ImpactModule;
		public float Damage;
		public ParticleSystem NovaParticleSystem;

		protected override void ActivateSkill()
		{
			if (NovaParticleSystem != null)
			{
				var novaParticleSystem = Instantiate(this.NovaParticleSystem, transform.position, transform.rotation);

				novaParticleSystem.Play(true);
				// Removed once its own duration has elapsed.
				Destroy(novaParticleSystem.gameObject, novaParticleSystem.duration);
			}

			var hits = Physics.OverlapSphere(transform.position, this.NovaRadius, RuntimeGlobals.PlayerCollisionLayerMask);

			foreach (var hit in hits)
			{
				StartCoroutine(PushBack(hit));
			}
		}

		private IEnumerator PushBack(Collider hit)
		{
			var go = hit.gameObject;

			if (hit.attachedRigidbody != null)
			{
				hit.attachedRigidbody.AddExplosionForce(5000, transform.position, this.NovaRadius);
			}

			// Damage lands after the push, by which time the object may be gone; InflictDamage
			// checks for that.
			yield return new WaitForSeconds(0.1f);

			InflictDamage(go);
		}

		private void InflictDamage(GameObject go)
		{
			if (go != null)
			{
				// Receivers without these methods are skipped rather than raising an error.
				go.SendMessage("TakeDamage", this.Damage, SendMessageOptions.DontRequireReceiver);
				go.SendMessage("ApplyEffect", this.ImpactModule, SendMessageOptions.DontRequireReceiver);
			}
		}

		public override void CleanUp()
		{
		}
	}
}
