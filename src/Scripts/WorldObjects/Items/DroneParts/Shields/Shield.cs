/*
 * Makes a shield part whose health equals ShieldStrength, which deals DamageOnImpact to enemies
 * touching it and shows impact particles only while contact lasts. FixedUpdate clears the contact
 * flag and turns emission off. OnCollisionStay sets the flag and turns emission back on. Unity
 * runs FixedUpdate before each step's collision callbacks, so the particles stop one step after
 * contact ends.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Shields
{
	public class Shield : DronePart
	{
		public ParticleSystem[] ImpactParticleSystems;
		public float DamageOnImpact;
		public float ShieldStrength;

		private bool _isColliding;

		public override void Awake()
		{
			base.Awake();

			// ShieldStrength must be set before Awake runs, since it is copied into the pool only
			// here.
			HealthPool.MaxHealth = ShieldStrength;
			HealthPool.Heal(HealthPool.MaxHealth);

			_isColliding = false;
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();

			_isColliding = false;
			EnableParticles(_isColliding);
		}

		public void OnCollisionStay(Collision col)
		{
			_isColliding = true;

			// Damage goes only to enemy-layer bodies that have a rigidbody and at least one
			// contact point.
			if (col != null
			    && Rigidbody != null
			    && col.rigidbody != null
			    && HealthPool != null
			    && col.gameObject.layer == RuntimeGlobals.EnemyLayer
			    && col.contacts.Length > 0)
			{
				// Only the collider at the first contact point is hit, once per physics step for
				// as long as contact lasts.
				col.contacts[0].otherCollider.gameObject.SendMessage("TakeDamage", DamageOnImpact,
				                                                     SendMessageOptions.DontRequireReceiver);
			}

			EnableParticles(_isColliding);
		}

		private void EnableParticles(bool enable)
		{
			// Needs an assigned array; an empty one simply shows no particles.
			foreach (ParticleSystem particle in ImpactParticleSystems)
			{
				ParticleSystem.EmissionModule module = particle.emission;
				module.enabled = enable;
			}
		}

		public override string GetDetailedTooltip()
		{
			string value = base.GetDetailedTooltip() + LabelHelper.NewLine;
			value += LabelHelper.White + "Shield Strength: " + LabelHelper.Orange + ShieldStrength;

			// The impact line is shown only for shields that deal damage.
			if (DamageOnImpact > 0)
			{
				value += LabelHelper.NewLine + LabelHelper.White + "Impact Damage: " + LabelHelper.Orange +
				         DamageOnImpact;
			}

			return value;
		}
	}
}
