/*
 * A terrain object with a required HealthPool that destroys itself when its pool reports death.
 * Stats come from the world difficulty. Death plays an optional particle effect, removes the
 * object from its parent chunk, rolls pickup drops, and may unlock a drone item.
 */
using System;
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Pickups;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects
{
    [RequireComponent(typeof(HealthPool))]
    public class DestroyableTerrainObject : WorldTerrainObject
    {
        public String ExplosionSound;
        public ParticleSystem DeathEffect;
        internal HealthPool HealthPool;

        /// <summary>
        /// Unity calls OnEnable before Start, so HealthPool is already fetched when InitializeStats
        /// uses it.
        /// </summary>
        public virtual void Start()
        {
            InitializeStats();
        }

        public void OnEnable()
        {
            HealthPool = GetComponent<HealthPool>();
            HealthPool.HasDied += HealthPool_HasDied;
        }

        /// <summary>
        /// This mirrors the subscription in OnEnable, so disabling and re-enabling the object never
        /// leaves two HasDied handlers attached.
        /// </summary>
        public override void OnDisable()
        {
            HealthPool.HasDied -= HealthPool_HasDied;
            base.OnDisable();
        }

        private void HealthPool_HasDied(object sender, EventArgs e)
        {
            Die();
        }

        public virtual void Die()
        {
            if (DeathEffect != null)
            {
                var pos = transform.position;
                // The effect's depth comes from the player rather than from this object. For a
                // player at z = 0, the effect sits at z = -10.
                pos.z = RuntimeGlobals.NimbatusPlayer.transform.position.z - 10;
                var dieEffectInstance = Instantiate(DeathEffect, pos, transform.rotation);
                dieEffectInstance.Play();
                // The effect instance removes itself once its configured duration has passed. It
                // is not tied to this object, which is destroyed below.
                Destroy(dieEffectInstance.gameObject, dieEffectInstance.duration);
            }

            if (ParentTerrainChunk != null)
            {
                ParentTerrainChunk.UnregisterWorldObject(this);
            }

            // Each pickup is rolled on its own, so one death can spawn several pickups, or none.
            foreach (var item in ItemManager.Pickups)
            {
                if (item.ShouldDrop())
                {
                    Instantiate(item, transform.position, Quaternion.identity);
                }
            }
            if (RunningModeSpecifics.Has(ERunningModeSpecific.ItemDrops))
            {
                ItemManager.UnlockRandomDroneItem(10, 0, 0, 0);
            }
            Destroy(gameObject);
        }

        private void InitializeStats()
        {
            HealthPool.InitializeFromDifficulty(WorldController.DifficultyLevel, 0.5f);
        }
    }
}
