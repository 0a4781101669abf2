using System.Linq;
using Assets.Nimbatus.Scripts.Common.Extensions;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules;
using Assets.Nimbatus.GUI.Common.Scripts;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Laser
{
	public class LaserModule : ShootingModule
	{
		/// <summary>
		/// Charge runs from 0 to this cap; beam strength is charge divided by it, so 0 to 1.
		/// </summary>
		private const float MaxChargeAmount = 100f;

		/// <summary>
		/// The laser beams that are managed by this laser module
		/// </summary>
		public LaserBeam[] LaserBeams;
		private bool _isReadyToShoot;

		/// <summary>
		/// The particle system shown while charging up
		/// </summary>
		public ParticleSystem ChargeParticles;

		/// <summary>
		/// Get the laser loaded the longer it shoots
		/// </summary>
		public bool ChargeUp;

		public string ChargeSound;

		private float _chargeAmount;

		public override void Start()
		{
			base.Start();

			// Beams are tinted only when an impact module is assigned.
			if (this.ImpactModule != null)
			{
				foreach (var beam in LaserBeams)
				{
					beam.SetColor(this.ImpactModule.ColorModifier);
				}
			}
		}

		/// <summary>
		/// Apply a special upgrade module, e.g. the multi-targeting module
		/// </summary>
		/// <param name="moduleType"></param>
		internal override void ApplyUpgradeModule(EUpgradeModuleType moduleType)
		{
			switch (moduleType)
			{
				case EUpgradeModuleType.ReflectiveLaser:
					foreach (var beam in LaserBeams)
					{
						beam.IsReflective = true;
					}

					break;

				case EUpgradeModuleType.PenetratingLaser:
					foreach (var beam in LaserBeams)
					{
						beam.Penetrating = true;
					}

					break;
			}
		}

		/// <summary>
		/// Update shooting state should be called in update only
		/// </summary>
		internal override void UpdateShootingState()
		{
			// A broken module removes its beams every frame and does no aiming or damage.
			if (this.IsBroken)
			{
				foreach (var beam in LaserBeams)
				{
					beam.DestroyBeam();
				}

				return;
			}

			// One shot time for all beams, so that every beam of the laser fires.
			_isReadyToShoot = IsReadyToShoot();
			foreach (var beam in LaserBeams)
			{
				this.ShootLaser(beam, beam.transform.right);
			}
		}

		/// <summary>
		/// Trigger the laser beam
		/// </summary>
		/// <param name="laserBeam"></param>
		/// <param name="direction"></param>
		internal void ShootLaser(LaserBeam laserBeam, Vector3 direction)
		{
			if (this.IsShooting)
			{
				var chargeMultiplier = 1f;

				if (ChargeUp)
				{
					EnableChargeParticles(true);
					// Charge grows 50 per second, so it is full after 2 seconds of firing. At 60
					// fps each frame adds about 0.83, once for all beams: the first beam adds it.
					if (laserBeam == LaserBeams[0])
					{
						this._chargeAmount = Mathf.Min(MaxChargeAmount, this._chargeAmount + Time.deltaTime * 50f);
					}
					// Example: after 1 second of firing, 50 / 100 gives 0.5 strength. The first
					// frame starts near zero.
					chargeMultiplier = this._chargeAmount / MaxChargeAmount;
				}

				laserBeam.ShowBeam(true, chargeMultiplier);
				var targets = laserBeam.AlignBeam(laserBeam.transform.position,
					direction,
					this.Range,
					this.UsedByEnemy ? RuntimeGlobals.EnemyCollisionLayerMask : RuntimeGlobals.PlayerCollisionLayerMask,
					chargeMultiplier: chargeMultiplier);

				if (_isReadyToShoot)
				{
					var damageMultiplier = 1f;
					// When the attack interval is shorter than a frame, damage is scaled up to
					// keep the per-second rate. Example: AttackSpeed 0.01 and deltaTime 0.02 give
					// a multiplier of 2.
					if (this.AttackSpeed < Time.deltaTime)
					{
						damageMultiplier = Time.deltaTime / this.AttackSpeed;
					}

					foreach (var laserPointTarget in targets)
					{
						var rotation = Quaternion.FromToRotation(Vector3.up, laserPointTarget.normal);
						ImpactModule.TriggerImpact(laserPointTarget.collider.gameObject, laserPointTarget.point, rotation, laserPointTarget.normal, damageMultiplier);
					}
				}
			}
			else
			{
				// Releasing the trigger drops all charge, so the next burst starts weak again.
				this._chargeAmount = 0;
				laserBeam.ShowBeam(false);
				EnableChargeParticles(false);
			}
		}

		private void EnableChargeParticles(bool enable)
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

		internal override int GetNumberOfShootingPositions()
		{
			if (LaserBeams != null)
			{
				return LaserBeams.Count();
			}

			// Without a beam array the module still reports one shooting position.
			return 1;
		}

		public override string GetDetailedTooltip()
		{
			string tooltip = base.GetDetailedTooltip() + LabelHelper.NewLine;
			tooltip += LabelHelper.White + "Range: " + LabelHelper.Orange + Range;
			return tooltip;
		}
	}
}
