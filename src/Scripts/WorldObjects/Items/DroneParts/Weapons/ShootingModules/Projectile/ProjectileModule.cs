using System.Linq;
using Assets.Nimbatus.Scripts.Common.Extensions;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Projectile
{
	public class ProjectileModule : ShootingModule
	{
		private const float MaxChargeAmount = 100f;

		/// <summary>
		/// The game object transforms in which the projectiles will be instantiated
		/// </summary>
		public Transform[] ShootPositions;

		/// <summary>
		/// The projectile that is shot when shooting with this module
		/// </summary>
		public Projectile Projectile;

		/// <summary>
		/// Get the projectile with higher speed the longer it shoots
		/// </summary>
		public bool ChargeUp;

		/// <summary>
		/// The particle system shown while charging up
		/// </summary>
		public ParticleSystem ChargeParticles;

		/// <summary>
		/// The velocity of the shot projectiles
		/// </summary>
		public float ProjectileSpeed = 500;

		/// <summary>
		/// Play a sound when charging up
		/// </summary>
		public string ChargeSound;

		private float _chargeAmount;
		private bool _heatSeeking;
		private bool _laserGuided;
		private bool _antiGravity;
		private bool _reflective;
		private bool _piercing;
		private bool _sticking;
		private bool _splitBullets;
		private bool _clusterExplosion;

		private GameObjectPoolManager<Projectile> _projectilePool;

		public override void Awake()
		{
			base.Awake();

			// The pool uses InstantiateProjectile as its factory, so new instances are clones of
			// the Projectile prefab.
			this._projectilePool = new GameObjectPoolManager<Projectile>(InstantiateProjectile);
		}

		internal Projectile InstantiateProjectile()
		{
			return Instantiate(Projectile);
		}

		/// <summary>
		/// Apply a special upgrade module, e.g. the multi-targeting module
		/// </summary>
		/// <param name="moduleType"></param>
		internal override void ApplyUpgradeModule(EUpgradeModuleType moduleType)
		{
			switch (moduleType)
			{
				case EUpgradeModuleType.None:
					break;

				case EUpgradeModuleType.HeatSeekingRockets:
					_heatSeeking = true;
					break;

				case EUpgradeModuleType.LaserGuidedRockets:
					_laserGuided = true;
					break;

				case EUpgradeModuleType.AntiGravityGrenade:
					_antiGravity = true;
					break;

				case EUpgradeModuleType.ReflectiveBullets:
					_reflective = true;
					break;

				case EUpgradeModuleType.PiercingBullets:
					_piercing = true;
					break;

				case EUpgradeModuleType.StickyGrenades:
					_sticking = true;
					break;

				case EUpgradeModuleType.ClusterGrenades:
					_clusterExplosion = true;
					break;

				// Cluster grenades and cluster rockets share one flag; the projectile type decides
				// the effect.
				case EUpgradeModuleType.ClusterRockets:
					_clusterExplosion = true;
					break;

				case EUpgradeModuleType.SplitBullets:
					_splitBullets = true;
					break;
			}
		}

		/// <summary>
		/// Update shooting state should be called in update only
		/// </summary>
		internal override void UpdateShootingState()
		{
			if (this.IsBroken)
			{
				return;
			}

			if (this.IsShooting)
			{
				if (ChargeUp)
				{
					// Charge grows 50 per second up to 100, as in the laser module.
					this._chargeAmount = Mathf.Min(MaxChargeAmount, this._chargeAmount + Time.deltaTime * 50f);
					EnableChargeParticles(true);

					// Enemies fire on their own once charge passes 50 (about 1 second of holding)
					// and then restart from zero. The player fires on release instead.
					if (UsedByEnemy && this._chargeAmount > 50)
					{
						PlaySound(ShootingSound);

						foreach (var shootPosition in ShootPositions)
						{
							if (_splitBullets)
							{
								// Split bullets fire two per position. They aim from the module's
								// own facing, not the shoot position's, with an upward offset of
								// ±0.2, about ±11 degrees.
								CreateProjectile(shootPosition, transform.right + transform.up * Random.Range(-0.2f, 0.2f));
								CreateProjectile(shootPosition, transform.right + transform.up * Random.Range(-0.2f, 0.2f));
							}
							else
							{
								CreateProjectile(shootPosition, shootPosition.right);
							}
						}

						this._chargeAmount = 0;
					}
				}
				else if (IsReadyToShoot())
				{
					PlaySound(ShootingSound);

					foreach (var shootPosition in ShootPositions)
					{
						if (_splitBullets)
						{
							CreateProjectile(shootPosition, transform.right + transform.up * Random.Range(-0.2f, 0.2f));
							CreateProjectile(shootPosition, transform.right + transform.up * Random.Range(-0.2f, 0.2f));
						}
						else
						{
							CreateProjectile(shootPosition, shootPosition.right);
						}
					}
				}
			}
			else
			{
				EnableChargeParticles(false);

				// Releasing a charge of more than 20 fires one volley, and the charge is spent.
				if (ChargeUp && this._chargeAmount > 20)
				{
					PlaySound(ShootingSound);

					foreach (var shootPosition in ShootPositions)
					{
						if (_splitBullets)
						{
							CreateProjectile(shootPosition, transform.right + transform.up * Random.Range(-0.2f, 0.2f));
							CreateProjectile(shootPosition, transform.right + transform.up * Random.Range(-0.2f, 0.2f));
						}
						else
						{
							CreateProjectile(shootPosition, shootPosition.right);
						}
					}

					this._chargeAmount = 0;
				}
			}
		}

		private void EnableChargeParticles(bool enable)
		{
			// Only charge-up modules touch the particles and sound loop here.
			if (ChargeUp)
			{
				if (this.ChargeParticles != null)
				{
					var emission = this.ChargeParticles.emission;
					emission.enabled = enable;
				}

				if (enable)
				{
					StartSoundLoop(ChargeSound);
				}
				else
				{
					StopActiveSoundLoop();
				}
			}
		}

		internal void CreateProjectile(Transform shootTransform, Vector3 direction)
		{
			// z is zeroed so shots stay in the 2D plane.
			direction.z = 0;
			var bullet = this._projectilePool.Instantiate(shootTransform.position, TransformHelper.Get2DRotationTowardsTarget(shootTransform.position, shootTransform.position + direction));

			// Only player shots are counted, even when the pool returns no projectile.
			if (!UsedByEnemy)
			{
				StatisticManager.AddValue(EStatisticValue.ProjectilesFired);
			}

			if (bullet != null)
			{
				bullet.transform.position = shootTransform.position;
				bullet.transform.rotation = TransformHelper.Get2DRotationTowardsTarget(shootTransform.position, shootTransform.position + direction);

				bullet.DeactivateGravity = this._antiGravity;
				bullet.ReflectOnTerrain = this._reflective;
				bullet.Piercing = this._piercing;
				bullet.Sticking = this._sticking;
				bullet.ClusterExplosion = this._clusterExplosion;

				if (ProjectileSpeed < 1000)
				{
					// Slower projectiles (speed below 1000) split after 1 s, faster ones after 0.2
					// s.
					bullet.ClusterTime = 1;
				}
				else
				{
					bullet.ClusterTime = 0.2f;
				}

				// The homing flags apply only to Rocket projectiles; others ignore them.
				var rocket = bullet as Rocket;

				if (rocket != null)
				{
					rocket.IsHeatSeeking = _heatSeeking;
					rocket.IsLaserGuided = _laserGuided;
				}

				// This is set in the same frame as spawning, before the projectile's Start reads
				// it.
				bullet.ImpactModule = this.ImpactModule;

				// For straight shots direction equals facing, so the sum keeps that facing; for
				// split bullets it halves the spread. Magnitude is fixedDeltaTime ×
				// ProjectileSpeed, e.g. 0.02 × 500 = 10, plus the current velocity of the shooter:
				// the player's, or the enemy's own body (none for a trap fixed in a dungeon).
				var shooterBody = UsedByEnemy ? GetComponentInParent<Rigidbody>() : RuntimeGlobals.NimbatusPlayer.Rigidbody;
				bullet.Rigidbody.AddForce((shootTransform.right + direction).normalized * Time.fixedDeltaTime * ProjectileSpeed + (shooterBody != null ? shooterBody.velocity : Vector3.zero), ForceMode.Impulse);
			}
		}

		internal override int GetNumberOfShootingPositions()
		{
			if (this.ShootPositions != null)
			{
				return this.ShootPositions.Count();
			}

			// Without shoot positions the module still reports one.
			return 1;
		}

		public override string GetDetailedTooltip()
		{
			string tooltip = base.GetDetailedTooltip() + LabelHelper.NewLine;
			tooltip += LabelHelper.White + "Projectile Speed: " + LabelHelper.Orange + ProjectileSpeed;
			return tooltip;
		}
	}
}
