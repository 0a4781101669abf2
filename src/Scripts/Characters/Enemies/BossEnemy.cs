/*
 * Runs a boss built from parts. Initialize, which must run before Start, builds the seeded
 * generator, tints emissive sprites, sets up every part and sizes the health pool to their sum.
 * Start instantiates the behaviours, Update reports the player's distance to BossManager, and
 * StartBattle plays the behaviours in turn until the player is far away. Parts report their loss
 * through UnregisterPart, and losing the last one calls Die, which ends the battle, grants drops
 * and destroys the boss.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.Characters.Enemies.BossBehaviours;
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.WorldObjects;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.WorldLocations;
using Assets.Nimbatus.Scripts.World;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies
{
    [RequireComponent(typeof(HealthPool))]
    public class BossEnemy : NimbatusWorldObject
    {
        public bool IsEndboss;
        public bool HasCustomBehaviour;
        public bool AdaptEmissiveColor;
        public BossBehaviour CustomBehaviour;
        public BossEnemyPart[] Parts;

        /// <summary>
        /// These set how many behaviours Start draws with the flag false and true when no custom
        /// behaviour is used.
        /// </summary>
        internal int NumberOfSecondaryBehaviours = 2;
        internal int NumberOfPrimaryBehaviours = 2;

        internal List<BossBehaviour> Behaviours;
        internal List<BossEnemyPart> LiveParts;
        internal int Seed;
        internal System.Random RandomGenerator;
        internal WorldLocationObject Location;
        internal bool IsInRange;
        internal HealthPool HealthPool;
        private bool _isRunning;
        private bool _isOutOfRange;
        private Vector3 _originalPos;

        public void Initialize(int seed, WorldLocationObject location = null)
        {
            Seed = seed;
            RandomGenerator = new System.Random(Seed);
            Location = location;

            if (AdaptEmissiveColor)
            {
                var color = BossManager.Instance.BossColors.ToList().RandomItem(RandomGenerator);
                // The colour draw advances RandomGenerator only when AdaptEmissiveColor is set,
                // which shifts every later draw from it, including the behaviour picks in Start.
                var sprites = GetComponentsInChildren<tk2dSprite>().Where(s => s.name == "BodyEmissive");
                foreach (var sprite in sprites)
                    sprite.color = color;
            }

            foreach (var part in Parts)
            {
                part.Initialize(this, WorldController.DifficultyLevel);
            }

            LiveParts = Parts.ToList();

            HealthPool = GetComponent<HealthPool>();
            // The boss's pool is the sum of its parts' maxima, so three parts of 100 give 300, and
            // Heal is called with that full amount.
            HealthPool.MaxHealth = Parts.Sum(part => part.HealthPool.MaxHealth);
            HealthPool.Heal(HealthPool.MaxHealth);
        }

        public void Start()
        {
            // The boss flies back to this point after every behaviour, and EndBattle snaps it back
            // here.
            _originalPos = Rigidbody.transform.position;
            Behaviours = new List<BossBehaviour>();

            if (HasCustomBehaviour)
            {
                if (CustomBehaviour != null)
                {
                    var instance = Instantiate(CustomBehaviour);
                    instance.transform.parent = gameObject.transform;
                    instance.Initialize(this);
                    Behaviours.Add(instance);
                }
            }
            else
            {
                for (int i = 0; i < NumberOfSecondaryBehaviours; i++)
                {
                    // Each behaviour's Initialize reseeds UnityEngine.Random with Seed, so each
                    // one draws its values from the start of the same sequence.
                    var instance = Instantiate(BossManager.GetRandomBossBehaviour(RandomGenerator, false));
                    instance.transform.parent = gameObject.transform;
                    instance.Initialize(this);
                    Behaviours.Add(instance);
                }
                for (int i = 0; i < NumberOfPrimaryBehaviours; i++)
                {
                    var instance = Instantiate(BossManager.GetRandomBossBehaviour(RandomGenerator, true));
                    instance.transform.parent = gameObject.transform;
                    instance.Initialize(this);
                    Behaviours.Add(instance);
                }
            }
        }

        public override void Update()
        {
            base.Update();
            // The in-range radius is 96 units (60 * 1.6) from the boss. The out-of-range radius is
            // 120 units (60 * 2) from the parent, if there is one. Between the two, neither report
            // is made, and each report repeats every frame while its condition holds.
            IsInRange = Vector2.Distance(transform.position, RuntimeGlobals.NimbatusPlayer.transform.position) <= BossBehaviour.BossfightRange * 1.6f;
            _isOutOfRange = Vector2.Distance(transform.parent != null ? transform.parent.position : transform.position, RuntimeGlobals.NimbatusPlayer.transform.position) > BossBehaviour.BossfightRange * 2;

            if (IsInRange)
                BossManager.IsInRange(this);
            if (_isOutOfRange)
                BossManager.IsOutOfRange(this);
        }

        private IEnumerator PlayBehaviours()
        {
            while (!_isOutOfRange)
            {
                foreach (var behaviour in Behaviours)
                {
                    // IsRunning lets the behaviour's FixedUpdate drive the weapons. It stays on
                    // during the return to the start, so weapon orders continue while the boss
                    // flies back.
                    behaviour.IsRunning = true;
                    yield return StartCoroutine(behaviour.Run());
                    yield return MoveToStartPosition();
                    behaviour.IsRunning = false;

                    // The range flag is read only between behaviours and rounds, so PlayBehaviours
                    // does not cut short a behaviour already running.
                    if (_isOutOfRange)
                    {
                        yield return MoveToStartPosition();
                        break;
                    }
                    yield return new WaitForSeconds(0.1f);
                }

                if (_isOutOfRange)
                {
                    yield return MoveToStartPosition();
                    break;
                }
                yield return true;
            }
            yield return MoveToStartPosition();
        }

        private IEnumerator MoveToStartPosition()
        {
            // moveSpeed 0.7 means 35 units a second, so a 70 unit return takes about 2 seconds,
            // and turnSpeed 5 turns the boss towards the start on the way.
            yield return StartCoroutine(BossBehaviour.MoveTowards(this, Vector3.zero, _originalPos, 0.7f, 5));
        }

        public void Die()
        {
            StatisticManager.AddValue(EStatisticValue.BossesKilled);

            BossManager.IsOutOfRange(this);
            EndBattle();

            if (Location != null)
            {
                Location.SetBossDestroyed();
            }

            if (RunningModeSpecifics.Has(ERunningModeSpecific.ItemDrops))
            {
                if (IsEndboss)
                    ItemManager.UnlockRandomDroneItem(additionalCommonChance: 100, additionalRareChance: 100, additionalEpicChance: 100, additionalLegendaryChance: 10);
                else
                    ItemManager.UnlockRandomDroneItem(additionalCommonChance: 100, additionalRareChance: 100, additionalEpicChance: 10, additionalLegendaryChance: 0);
            }

            Destroy(gameObject);
        }

        public void StartBattle()
        {
            // The flag stops a second call from starting another PlayBehaviours loop beside the
            // first.
            if (!_isRunning)
            {
                StartCoroutine(PlayBehaviours());
                _isRunning = true;
            }
        }

        public void EndBattle()
        {
            if (_isRunning)
            {
                // Snaps the boss straight back to its Start position instead of flying there, then
                // stops PlayBehaviours and any coroutine this component started.
                Rigidbody.transform.position = _originalPos;
                StopAllCoroutines();
                _isRunning = false;
            }
        }

        public void UnregisterPart(BossEnemyPart bossEnemyPart)
        {
            // Both shoot methods take the same lock while walking LiveParts.
            lock (LiveParts)
                LiveParts.Remove(bossEnemyPart);

            Destroy(bossEnemyPart.gameObject);

            // Removing the last live part brings the count to zero and kills the boss.
            if (LiveParts.Count <= 0)
            {
                Die();
            }
        }

        public void ShootSecondaryWeapons(bool shoot)
        {
            // A running behaviour calls this every fixed step, and the order is passed to each
            // live part.
            lock (LiveParts)
            {
                foreach (var part in LiveParts)
                {
                    part.ShootSecondaryWeapons(shoot);
                }
            }
        }

        public void ShootMainWeapons(bool shoot)
        {
            lock (LiveParts)
            {
                foreach (var part in LiveParts)
                {
                    part.ShootMainWeapons(shoot);
                }
            }
        }
    }
}
