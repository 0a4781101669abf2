using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World.Terrain.Common;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Projectile
{
	[RequireComponent(typeof (Rigidbody))]
	public class Projectile : NimbatusObject
	{
		/// <summary>
		/// The life span of the projectile, i.e. the time until it explodes.
		/// </summary>
		public float LifeSpan = 1f;

		/// <summary>
		/// Destroy projectile once it hits something
		/// </summary>
		public bool DestroyOnImpact;

		/// <summary>
		/// Indicates whether this projectile has an explosion or not.
		/// 
		/// If this value is false the damage will applied to the impact target directly.
		/// </summary>
		public bool HasExplosion;

		/// <summary>
		/// This is the radius within wich the terrain is destructed (and slightly damaged)
		/// </summary>
		public int PiercingRadius = 3;

		/// <summary>
		/// The ammount of outcoming projectiles on cluster explosion
		/// </summary>
		public int ClusterCount = 5;

		/// <summary>
		/// The countdown if cluster is aicitva
		/// </summary>
		public float ClusterTime = 1f;

		/// <summary>
		/// The sound that is playing when the bullet is moving
		/// </summary>
		public string FlyingSound;

		/// <summary>
		/// The impact module the projectile has belonging to
		/// </summary>
		internal ImpactModule ImpactModule;

		private ParticleSystem _particleSystem;
		private TrailRenderer _trail;

		internal bool ReflectOnTerrain;
		internal bool Piercing;
		internal bool Sticking;
		internal bool ClusterExplosion;
		private ProjectileModule _parentModule;

		public override void Awake()
		{
			base.Awake();

			this._trail = GetComponentInChildren<TrailRenderer>();
			this._particleSystem = GetComponentInChildren<ParticleSystem>();
		}

		public void Start()
		{
			// ImpactModule must be assigned before Start runs, because layer and colors are read
			// from it here.
			this.gameObject.layer = ImpactModule.UsedByEnemy
				? RuntimeGlobals.EnemyProjectileLayer
				: RuntimeGlobals.PlayerProjectileLayer;

			if (this._trail != null)
			{
				this._trail.material.color = this.ImpactModule.ColorModifier;
			}

			if (this._particleSystem != null)
			{
				this._particleSystem.startColor = this.ImpactModule.ColorModifier;
			}

			StartSoundLoop(FlyingSound);

			// Cluster projectiles use ClusterTime instead of LifeSpan. Otherwise LifeSpan is
			// jittered by ±0.2 s, e.g. 1 becomes 0.8 to 1.2.
			if (ClusterExplosion)
			{
				this.Invoke("Explode", ClusterTime);
			}
			else
			{
				this.Invoke("Explode", LifeSpan + Random.Range(-0.2f, 0.2f));
			}
		}

		public void OnCollisionEnter(Collision collision)
		{
			// Only the first contact point is used for position, normal and target.
			var contactPoint = collision.contacts[0];
			var contactRotation = Quaternion.FromToRotation(Vector3.up, contactPoint.normal);

			var point = contactPoint.point;

			// Sticking happens on any hit, even when the projectile survives. Kinematic and
			// parented, it moves with the object it hit.
			if (Sticking)
			{
				Rigidbody.isKinematic = true;
				this.transform.parent = contactPoint.otherCollider.transform;
			}

			if (DestroyOnImpact || ReflectOnTerrain)
			{
				if (this.HasExplosion)
				{
					ImpactModule.TriggerExplosion(this.transform.position);
				}
				else
				{
					ImpactModule.TriggerImpact(collision.contacts[0].otherCollider.gameObject, point, contactRotation, contactPoint.normal);
				}

				// Reflective projectiles deal impact or explosion damage on every hit but are not
				// destroyed; the bounce itself is left to physics.
				if (!ReflectOnTerrain)
				{
					this.DestroyProjectile();
				}
			}
		}

		public void Explode()
		{
			if (ClusterExplosion)
			{
				for (var i = 0; i < ClusterCount; ++i)
				{
					// A kinematic (stuck) projectile releases no cluster fragments.
					if (!this.Rigidbody.isKinematic )
					{
						// The spread is biased forward: twice the facing plus a random unit
						// vector. z is zeroed to stay in the 2D plane.
						var explosionVector = 2.0f * transform.right + Random.onUnitSphere; 
						explosionVector.z = 0;

						var bullet = Instantiate(this, transform.position, TransformHelper.Get2DRotationTowardsTarget(this.transform.position, this.transform.position + explosionVector));
						if (bullet != null)
						{
							// Fragments live half as long, e.g. 1 s becomes 0.5 s. Their impulse
							// is 1.5 times the parent's current speed.
							bullet.LifeSpan = this.LifeSpan / 2.0f;
							bullet.ImpactModule = this.ImpactModule;
							bullet.Rigidbody.AddForce(explosionVector * this.Rigidbody.velocity.magnitude * 1.5f,ForceMode.Impulse);
						}
					}
				}
			}

			if (this.HasExplosion)
			{
				ImpactModule.TriggerExplosion(this.transform.position);
			}

			DestroyProjectile();
		}

		public virtual void DestroyProjectile()
		{
			// A timed Explode still pending is cancelled, so a projectile explodes once.
			this.CancelInvoke("Explode");
			// Collider and physics are switched off first, so no further hits occur while the
			// trail and particles fade out.
			this.Collider.enabled = false;
			this.Rigidbody.isKinematic = true;

			var timeUntilKill = 0f;

			if (this._trail != null)
			{
				timeUntilKill = this._trail.time;
			}

			if (this._particleSystem != null)
			{
				// The wait is the longest of the trail time, the remaining particle time and the
				// explosion effect's duration. Example: trail 0.5, particles 0.8 and explosion 0.6
				// give 0.8.
				timeUntilKill = Mathf.Max(timeUntilKill, this._particleSystem.duration - this._particleSystem.time);
			}

			if (ImpactModule.ExplosionParticleSystem != null)
			{
				timeUntilKill = Mathf.Max(timeUntilKill, ImpactModule.ExplosionParticleSystem.duration);
			}

			var model = GetComponent<Renderer>();
			if (model != null)
			{
				model.enabled = false;
			}

			this.StopActiveSoundLoop();

			this.Invoke("DestroyMe", timeUntilKill);
		}

		public void DestroyMe()
		{
			StopAllCoroutines();
			Destroy(gameObject);
		}

		public override void Update()
		{
			base.Update();

			if (Piercing)
			{
				// Piercing carves terrain around the projectile every frame, within
				// PiercingRadius.
				TerrainModificationHelper.LerpRemoveTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain, transform.position, PiercingRadius, 100f);
			}
		}
	}
}
