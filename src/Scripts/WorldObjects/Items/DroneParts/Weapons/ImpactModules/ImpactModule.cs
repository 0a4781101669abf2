/*
 * Base for weapon modules that turn hits into damage, effects and visuals; subclasses extend the
 * three trigger methods and call the base first. A direct impact deals full Damage times modifier.
 * A particle impact deals a fifth of it and shows visuals only when ShowEffectOnParticleImpacts is
 * set. An explosion damages and pushes every collider in ExplosionRadius on the layer mask of the
 * side that used the module. All damage goes through InflictDamage, which skips the player's own
 * layer for player weapons and records player damage in the statistics.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Statistics;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules
{
	public abstract class ImpactModule : WeaponModule
	{
		public float Damage;
		public int ExplosionRadius;

		// Gfx
		public string ImpactSound;
		public string ExplosionSound;

		public ParticleSystem ImpactParticleSystem;
		public ParticleSystem ExplosionParticleSystem;

		public Color ColorModifier;

		// Effects
		public ECombatEffect Effect;
		public float EffectDuration;
		public GameObject EffectGameObject;

		// General
		public bool ShowEffectOnParticleImpacts;

		public virtual void TriggerImpact(GameObject go, Vector3 position, Quaternion rotation, Vector3 normal, float modifier = 1)
		{
			if (go != null)
			{
				InflictDamage(go, modifier);
			}

			if (ImpactParticleSystem != null)
			{
				var particleSystem = Instantiate(ImpactParticleSystem, position, rotation);

				if (!string.IsNullOrEmpty(ImpactSound))
				{
					AudioController.Play(ImpactSound, particleSystem.transform);
				}

				particleSystem.Play(true);
				// Impact effects are removed after a fixed 2 seconds, whatever their length.
				Destroy(particleSystem.gameObject, 2);
			}
		}

		public virtual void TriggerParticleImpact(GameObject go, Vector3 position, Vector3 normal)
		{
			if (ShowEffectOnParticleImpacts && ImpactParticleSystem != null)
			{
				var particleSystem = Instantiate(ImpactParticleSystem, position, Quaternion.identity);
				particleSystem.Play(true);

				if (!string.IsNullOrEmpty(ImpactSound))
				{
					AudioController.Play(ImpactSound, particleSystem.transform);
				}

				Destroy(particleSystem.gameObject, 2);
			}

			if (go != null)
			{
				// Particle hits deal a fifth of the damage: Damage 50 becomes 10.
				InflictDamage(go, 0.2f);
			}
		}

		public virtual void TriggerExplosion(Vector3 position)
		{
			// The mask depends on whether an enemy or the player used the module.
			var colliders = Physics.OverlapSphere(position, ExplosionRadius,
			                                      UsedByEnemy
				                                      ? RuntimeGlobals.EnemyCollisionLayerMask
				                                      : RuntimeGlobals.PlayerCollisionLayerMask);

			foreach (var col in colliders)
			{
				if (col.attachedRigidbody != null)
				{
					// Pushes every body in range with a force of 200 that falls off over
					// ExplosionRadius.
					col.attachedRigidbody.AddExplosionForce(200, position, ExplosionRadius);
				}

				// Enemy explosions are weakened: Damage 40 deals 12 when UsedByEnemy is set and 40
				// otherwise.
				InflictDamage(col.gameObject, UsedByEnemy ? 0.3f : 1.0f);
			}

			if (ExplosionParticleSystem != null)
			{
				var particleSystem = Instantiate(ExplosionParticleSystem, position, Quaternion.identity);

				if (!string.IsNullOrEmpty(ExplosionSound))
				{
					AudioController.Play(ExplosionSound, particleSystem.transform);
				}

				particleSystem.Play(true);
				Destroy(particleSystem.gameObject, 2);
			}
		}

		private void InflictDamage(GameObject go, float modifier = 1)
		{
			// Expects RuntimeGlobals.NimbatusPlayer to exist, since the player's layer is read on
			// every call.
			bool playerHit = go.layer == RuntimeGlobals.NimbatusPlayer.gameObject.layer;

			// Enemy modules hit anything, but player modules skip objects on the player's own
			// layer.
			if (UsedByEnemy || !playerHit)
			{
				if (!UsedByEnemy)
				{
					StatisticManager.AddValue(EStatisticValue.DamageDone, Damage * modifier);
				}
				go.SendMessage("TakeDamage", Damage*modifier, SendMessageOptions.DontRequireReceiver);
				// Passes this module itself, so receivers get access to its Effect, EffectDuration
				// and EffectGameObject.
				go.SendMessage("ApplyEffect", this, SendMessageOptions.DontRequireReceiver);
			}
		}

		public override string GetDetailedTooltip()
		{
			string value = base.GetDetailedTooltip() + LabelHelper.NewLine;
			value += LabelHelper.White + "Damage: " + LabelHelper.Orange + Damage + LabelHelper.NewLine;
			value += LabelHelper.White + "Explosion Radius: " + LabelHelper.Orange + ExplosionRadius;

			return value;
		}
	}
}
