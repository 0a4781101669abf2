/*
 * Runs an enemy gun built from three drone modules. InitializeWeapon adopts or clones the
 * shooting, impact and upgrade modules, parents them under the weapon and wires the impact and
 * upgrade modules into the shooting module. Start scales impact damage once by DamageModifier.
 * Update decides every frame whether the shooting module fires, using the IsShooting flag or the
 * owner's check, and stops it under EMP or Freeze. EnemyPart and WeaponSlot fill in range, damage
 * modifier, receiver and check after generation.
 */
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.Weapons
{
    public class EnemyWeapon : MonoBehaviour
    {
        public ShootingModule ShootingModule;
        public ImpactModule ImpactModule;
        public UpgradeModule UpgradeModule;
        public float AttackRange;
        public float DamageModifier;

        internal bool FixedPosition;
        internal IsShootingCheck ShootingCheck;
        internal bool IsShooting;
        internal CombatEffectReceiver EffectReceiver;

        internal bool CanControlDrone;

        public void Awake()
        {
            // Runs only when all three modules are preassigned; if any is missing, the weapon
            // stays unwired until InitializeWeapon is called.
            if (this.ShootingModule != null && this.ImpactModule != null && this.UpgradeModule != null)
            {
                InitializeWeapon(this.ShootingModule, this.ImpactModule, this.UpgradeModule);
            }

            var rendererComponent = this.GetComponent<Renderer>();
            if (rendererComponent != null)
            {
                rendererComponent.enabled = false;
            }

            if (this.DamageModifier <= 0)
            {
                // A non-positive modifier becomes 1, so the multiplication in Start leaves damage
                // unchanged instead of zeroing or flipping it.
                this.DamageModifier = 1;
            }

            CanControlDrone = RunningModeSpecifics.Can(ERunningModeSpecific.ControlDrone);
        }

        public void InitializeWeapon(ShootingModule shootingModule, ImpactModule impactModule, UpgradeModule upgradeModule)
        {
            FixedPosition = true;
            if (AttackRange <= 0)
            {
                // An unset range defaults to 25 and is copied to the shooting module below.
                AttackRange = 25;
            }

            if (!shootingModule.gameObject.activeInHierarchy)
            {
                // Modules that are not active in the scene, such as prefab assets, are cloned so
                // each weapon owns its own copy; active modules are adopted as they are.
                ShootingModule = Instantiate(shootingModule);
            }
            else
            {
                ShootingModule = shootingModule;
            }

            if (ShootingModule.Icon != null)
            {
                ShootingModule.Icon.enabled = false;
            }

            ShootingModule.Range = AttackRange;
            ShootingModule.transform.parent = transform;
            ShootingModule.transform.position = transform.position;
            ShootingModule.transform.rotation = transform.rotation;

            if (!impactModule.gameObject.activeInHierarchy)
            {
                ImpactModule = Instantiate(impactModule);
            }
            else
            {
                ImpactModule = impactModule;
            }

            if (ImpactModule.Icon != null)
            {
                ImpactModule.Icon.enabled = false;
            }
            ImpactModule.transform.parent = transform;
            ImpactModule.transform.position = transform.position;

            if (!upgradeModule.gameObject.activeInHierarchy)
            {
                UpgradeModule = Instantiate(upgradeModule);
            }
            else
            {
                UpgradeModule = upgradeModule;
            }
            UpgradeModule.Icon.enabled = false;
            UpgradeModule.transform.parent = transform;
            UpgradeModule.transform.position = transform.position;

            if (this.ShootingModule != null && this.ImpactModule != null && this.UpgradeModule != null)
            {
                // FixedPosition is always true here, so rotation starts fixed;
                // WeaponSlot.GenerateWeapon later overrides this from RotateToPlayer.
                this.ShootingModule.FixedRotation = FixedPosition;
                this.ShootingModule.ImpactModule = this.ImpactModule;
                this.ShootingModule.UpgradeModule = this.UpgradeModule;
                this.ShootingModule.UsedByEnemy = true;
                this.ImpactModule.UsedByEnemy = true;
            }
        }

        public void Start()
        {
            // The slot's difficulty scales this weapon's damage.
            if (ImpactModule != null)
            {
                // Start runs once, so damage is multiplied only once: 10 damage with modifier 3
                // becomes 30.
                ImpactModule.Damage *= DamageModifier;
            }
        }

        public void Update()
        {
            if (CanControlDrone && !RuntimeGlobals.IsGamePaused)
            {
                if (RuntimeGlobals.NimbatusPlayer != null)
                {
                    if (this.EffectReceiver != null)
                    {
                        // EMP or Freeze on the owner's receiver halts fire and skips the rest of
                        // this frame.
                        if (this.EffectReceiver.IsActive(ECombatEffect.Emp) || this.EffectReceiver.IsActive(ECombatEffect.Freeze))
                        {
                            ShootingModule.StopShooting();
                            return;
                        }
                    }

                    // Fires while IsShooting is set or the owner's check passes, and stops
                    // otherwise; weapons created by EnemyPart use EnemyPart.ShootingCheck.
                    if (IsShooting || ShootingCheck != null && ShootingCheck(this) && this.ShootingModule != null)
                    {
                        ShootingModule.StartShooting();
                    }
                    else if (this.ShootingModule != null)
                    {
                        this.ShootingModule.StopShooting();
                    }
                }
            }
        }
    }
}
