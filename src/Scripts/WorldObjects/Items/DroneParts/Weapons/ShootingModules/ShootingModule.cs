/*
 * Runs a weapon's shooting module each frame, but only while the game allows drone control. Player
 * shooting drains energy and stops when the energy runs out, and a broken module stops shooting.
 * The subclass then updates its emitters through UpdateShootingState, and the module turns toward
 * the mouse, or toward the player for enemy modules. StartShooting and StopShooting only flip
 * IsShooting, which Update then confirms or clears. Subclasses supply the shooting state, the
 * number of shooting positions and how an upgrade type changes them, and they can use
 * IsReadyToShoot as a jittered cooldown.
 */
using UnityEngine;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Batteries;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules
{
    public abstract class ShootingModule : WeaponModule

    {
        public float AttackSpeed;
        public float EnergyPerSecond;
        public float Range;
        public EShootingModuleType WeaponType;
        public EUpgradeModuleType[] AllowedUpgrades;
        public ShootingModule UpgradeTo;
        public string ShootingSound;
        public bool FixedRotation;

        internal bool IsBroken;
        internal bool IsShooting;
        internal ImpactModule ImpactModule;

        private float _lastShootTime;
        private UpgradeModule _upgradeModule;

        private bool _canControlDrone;

        /// <summary>
        /// Assigning a value at once calls ApplyUpgradeModule with its type, so the value must not
        /// be null and the subclass reacts at the moment of assignment.
        /// </summary>
        internal UpgradeModule UpgradeModule
        {
            get { return _upgradeModule; }
            set
            {
                _upgradeModule = value;
                ApplyUpgradeModule(_upgradeModule.UpgradeModuleType);
            }
        }

        internal abstract void UpdateShootingState();

        internal abstract int GetNumberOfShootingPositions();

        internal abstract void ApplyUpgradeModule(EUpgradeModuleType moduleType);

        public override void Awake()
        {
            base.Awake();

            // This is read only once, here. When it is false, Update skips energy use, state
            // updates and aiming entirely.
            _canControlDrone = RunningModeSpecifics.Can(ERunningModeSpecific.ControlDrone);
        }

        public void StopShooting()
        {
            IsShooting = false;
        }

        public void StartShooting()
        {
            IsShooting = true;
        }

        public override void Update()
        {
            base.Update();

            if (_canControlDrone && !RuntimeGlobals.IsMovementBlocked && !RuntimeGlobals.IsGamePaused && !RuntimeGlobals.IsGameOver && !RuntimeGlobals.IsGameLoading)
            {
                if (IsShooting && !UsedByEnemy)
                {
                    // Energy is charged per frame. For example, a 0.02 s frame at 5 energy per
                    // second costs 0.1. Enemy modules never pay.
                    var energy = Time.deltaTime * EnergyPerSecond;
                    if (EnergyManager.HasEnergy(energy))
                    {
                        IsShooting = true;
                        EnergyManager.UseEnergy(energy);
                    }
                    else
                    {
                        IsShooting = false;
                    }
                }

                // This runs after the energy check, so a broken module never reaches
                // UpdateShootingState while still shooting.
                if (IsBroken)
                {
                    IsShooting = false;
                }

                UpdateShootingState();

                //update rotation
                if (!FixedRotation && !IsBroken)
                {
                    if (!UsedByEnemy)
                    {
                        transform.rotation = TransformHelper.Get2DRotationTowardsMouse(transform.position);
                    }
                    else
                    {
                        transform.rotation = TransformHelper.Get2DRotationTowardsPlayer(transform.position);
                    }
                }
            }
        }

        public bool IsReadyToShoot()
        {
            // The cooldown gets a new random jitter of up to 10% on each call. With AttackSpeed
            // 0.5, between 0.45 and 0.55 seconds must have passed since the last shot.
            if (Time.time - _lastShootTime > AttackSpeed + Random.Range(-AttackSpeed * 0.1f, AttackSpeed * 0.1f))
            {
                // A true result records the shot time, so each positive check starts a new
                // cooldown.
                _lastShootTime = Time.time;
                return true;
            }
            return false;
        }

        public override string GetDetailedTooltip()
        {
            var result = base.GetDetailedTooltip() + LabelHelper.NewLine;

            // Thrower modules get no Attack Speed line, because they emit continuously while
            // IsShooting is set rather than going through IsReadyToShoot.
            if (!(this is Thrower.ThrowerModule))
            {
                result += LabelHelper.White + "Attack Speed: " + LabelHelper.Orange + AttackSpeed + LabelHelper.NewLine;
            }

            result += LabelHelper.White + "Energy Per Second: " + LabelHelper.Orange + EnergyPerSecond;

            return result;
        }
    }

    
}
