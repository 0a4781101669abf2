/*
 * Builds one piece of a boss that has its own HealthPool and arms the weapons in its child weapon
 * slots. Every change to its health is passed on to the parent boss's pool. Awake gathers the
 * slots and the pool, and Initialize needs both. Initialize ties each generated weapon's shooting
 * check to one of two flags, which ShootMainWeapons and ShootSecondaryWeapons switch, combined
 * with the parent's range state. On death the piece spawns an explosion, unregisters from the
 * parent and destroys itself.
 */
using System;
using Assets.Nimbatus.Scripts.Characters.Enemies.Weapons;
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Common.Events;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies
{
    [RequireComponent(typeof(HealthPool))]
    public class BossEnemyPart :  NimbatusObject
    {
        internal WeaponSlot[] WeaponSlots;
        internal HealthPool HealthPool;

        internal BossEnemy Parent;

        public ParticleSystem ExplosionEffect;

        private bool _isShootingSecondary = false;
        private bool _isShootingMain = false;
        public string ExplosionSound;

        public override void Awake()
        {
            base.Awake();

            WeaponSlots = GetComponentsInChildren<WeaponSlot>();
            HealthPool = GetComponent<HealthPool>();
        }

        public void OnEnable()
        {
            HealthPool.HasDied += HealthPool_HasDied;
            HealthPool.ValueChanged += HealthPool_ValueChanged;
        }

        public override void OnDisable()
        {
            base.OnDisable();

            HealthPool.HasDied -= HealthPool_HasDied;
            HealthPool.ValueChanged -= HealthPool_ValueChanged;
        }

        private void HealthPool_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // A positive delta means health was lost. For example, 1500 to 1400 gives 100, which
            // the parent takes as damage. A change from 1400 to 1450 gives -50, which heals the
            // parent by 50. A zero delta forwards nothing.
            var deltaValue = e.LastValue - e.NewValue;

            // Parent stays null until Initialize runs, so health changes before that are not
            // passed on.
            if (Parent != null)
            {
                if (deltaValue > 0)
                {
                    Parent.HealthPool.TakeDamage(deltaValue);
                }
                else if (deltaValue < 0)
                {
                    Parent.HealthPool.Heal(-deltaValue);
                }
            }
        }

        public void Initialize(BossEnemy parent, DifficultyLevel level)
        {
            HealthPool.MaxHealth = 1500;
            HealthPool.InitializeFromDifficulty(level, 1f);

            Parent = parent;

            foreach (var weaponSlot in WeaponSlots)
            {
                // Every slot draws from the parent's Seed, so the same boss seed and level give
                // the same weapons. A slot that yields no weapon is skipped.
                var weapon = weaponSlot.GenerateWeapon(parent.Seed, level);

                if (weapon != null)
                {
                    // Slots flagged BossWeapon fire only while main shooting is on. All other
                    // slots follow the secondary flag.
                    if (weaponSlot.BossWeapon)
                    {
                        weapon.ShootingCheck = ShootingCheckMain;
                    }
                    else
                    {
                        weapon.ShootingCheck = ShootingCheckSecondary;
                    }
                }
            }
        }

        private bool ShootingCheckSecondary(EnemyWeapon weapon)
        {
            // Parent is set in Initialize before these checks are handed to the weapons, so it is
            // present whenever a weapon calls them.
            return Parent.IsInRange && _isShootingSecondary;
        }

        private bool ShootingCheckMain(EnemyWeapon weapon)
        {
            return Parent.IsInRange && _isShootingMain;
        }

        public void ShootSecondaryWeapons(bool value)
        {
            _isShootingSecondary = value;
        }

        public void ShootMainWeapons(bool value)
        {
            _isShootingMain = value;
        }

        private void HealthPool_HasDied(object sender, EventArgs e)
        {
            if (ExplosionEffect != null)
            {
                ParticleSystem newExplosion = Instantiate(ExplosionEffect, transform.position, transform.rotation);
                // The sound plays only when an explosion effect is assigned.
                PlaySound(ExplosionSound);
                newExplosion.Play(true);
                // The spawned effect is removed after its own duration, independent of this part's
                // destruction.
                Destroy(newExplosion.gameObject, newExplosion.duration);
            }

            if (Parent != null)
            {
                // The part unregisters itself before it is destroyed.
                Parent.UnregisterPart(this);
            }

            Destroy(gameObject);
        }
    }
}
