/*
 * Flocking projectile spawned by the swarm brain. A coroutine recomputes a steering acceleration
 * every 0.25 to 0.5 seconds from flock cohesion, velocity matching, a pull toward its target and
 * random jitter. FixedUpdate applies it, keeps speed between MinVelocity and MaxVelocity and turns
 * the drone toward the target. Trigger callbacks track the nearest enemy, and OnCollisionStay
 * deals contact damage.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains.Weapons
{
	public class AttackDrone : SimpleProjectile
	{
		public float MaxVelocity;
		public float MinVelocity;
		public float Randomness;

		private Vector3 _targetVelocity;
		private Vector3 _targetPosition;
		private Vector3 _centerPosition;

		internal GameObject NearestEnemy;
		internal PoliceDroneBrain DroneBrain;

		public override void Start()
		{
			base.Start();
			StartCoroutine(StartFlocking());
		}

		public IEnumerator StartFlocking()
		{
			while (true)
			{
				// DestroyProjectile makes the body kinematic, so no new steering is computed after
				// the explosion.
				if (!Rigidbody.isKinematic)
				{
					_targetVelocity = this.Steer();
					_targetVelocity.z = 0;
				}

				var waitTime = Random.Range(0.25f, 0.5f);

				yield return new WaitForSeconds(waitTime);
			}
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();

			if (Rigidbody.isKinematic)
			{
				return;
			}

			if (!float.IsNaN(_targetVelocity.x) && !float.IsNaN(_targetVelocity.y))
			{
				Rigidbody.velocity += _targetVelocity * Time.fixedDeltaTime;

				var magnitude = (Rigidbody.velocity).magnitude;
				if (magnitude > MaxVelocity)
				{
					// 100 * fixedDeltaTime is 2 at a 0.02 step, and Lerp clamps it to 1, so speed
					// snaps to the limit rather than easing.
					Rigidbody.velocity = Vector3.Lerp(Rigidbody.velocity, (Rigidbody.velocity.normalized * MaxVelocity), 100 * Time.fixedDeltaTime);
				}
				else if (magnitude < MinVelocity)
				{
					Rigidbody.velocity = Vector3.Lerp(Rigidbody.velocity, (Rigidbody.velocity.normalized * MinVelocity), 100 * Time.fixedDeltaTime);
				}
			}

			GameObject target = RuntimeGlobals.NimbatusPlayer.gameObject;
			if (UsedByPlayer && NearestEnemy != null)
				target = NearestEnemy;

			if (target != null)
			{
				// Minus 90 degrees so the drone's local up axis, not its right axis, points at the
				// target.
				float angle = Mathf.Atan2(target.transform.position.y - this.transform.position.y, target.transform.position.x - this.transform.position.x) * Mathf.Rad2Deg - 90;
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), Rigidbody.velocity.magnitude * 5 * Time.smoothDeltaTime);
			}
		}

		public void OnCollisionStay(Collision col)
		{
			if (col != null && Rigidbody != null && col.rigidbody != null && col.contacts.Length > 0)
			{
				// Damages the first contact each physics step while touching a body with a
				// rigidbody.
				col.contacts[0].otherCollider.gameObject.SendMessage("TakeDamage", Damage, SendMessageOptions.DontRequireReceiver);
			}
		}

		private Vector3 Steer()
		{
			// Random planar direction, scaled to length Randomness below.
			var velocityRandomness = new Vector3((Random.value * 10) - 5, (Random.value * 10) - 5, 0);
			velocityRandomness.Normalize();
			velocityRandomness *= Randomness;

			var velocityMatching = new Vector3();

			if (DroneBrain != null)
			{
				// Without a brain the cohesion term keeps its last value and velocity matching
				// stays zero.
				this._centerPosition = DroneBrain.FlockCenter - transform.position;
				velocityMatching = DroneBrain.FlockVelocity - Rigidbody.velocity;
			}

			GameObject target = RuntimeGlobals.NimbatusPlayer.gameObject;

			if (UsedByPlayer)
			{
				target = NearestEnemy;
			}

			if (target != null)
			{
				this._targetPosition = target.transform.position - transform.position;
			}
			else
			{
				// A player-side drone with no known enemy heads back toward the player.
				this._targetPosition = RuntimeGlobals.NimbatusPlayer.transform.position - transform.position;
			}

			// Target pull (30) outweighs randomness (20 times Randomness) and cohesion (10).
			// Velocity matching is added unscaled.
			return (this._centerPosition.normalized * 10)
			       + velocityMatching
			       + (this._targetPosition.normalized * 30)
			       + (velocityRandomness * 20);
		}

		public void OnTriggerEnter(Collider other)
		{
			if (other.tag == "Enemy")
			{
				// Ties go to the newer collider, since the comparison is <=.
				if (NearestEnemy == null)
				{
					NearestEnemy = other.gameObject;
				}
				else if (Vector3.Distance(transform.position, other.transform.position) <= Vector3.Distance(transform.position, NearestEnemy.transform.position))
				{
					NearestEnemy = other.gameObject;
				}
			}
		}

		public void OnTriggerStay(Collider other)
		{
			// Same rule as OnTriggerEnter, run each step so a closer enemy can take over and a
			// cleared target is refilled.
			if (other.tag == "Enemy")
			{
				if (NearestEnemy == null)
				{
					NearestEnemy = other.gameObject;
				}
				else if (Vector3.Distance(transform.position, other.transform.position) <= Vector3.Distance(transform.position, NearestEnemy.transform.position))
				{
					NearestEnemy = other.gameObject;
				}
			}
		}

		public void OnTriggerExit(Collider other)
		{
			// Only the tracked enemy clears it; another enemy still inside is picked up by the
			// next OnTriggerStay.
			if (other.tag == "Enemy" && NearestEnemy == other.gameObject)
			{
				NearestEnemy = null;
			}
		}
	}
}
