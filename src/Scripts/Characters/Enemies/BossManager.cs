/*
 * Runs at most one boss battle at a time, tracked in static state shared by every caller. Awake
 * fills static caches with boss prefabs from "Enemies/Bosses" and behaviour assets from "Enemies",
 * then publishes Instance; OnDisable clears all of it. Bosses report entering or leaving range.
 * ShouldStart lets a reporting boss take over when no battle runs or when it is nearer the player
 * than the active one. Starting and ending a battle switch the music, the health bar and the
 * camera's second target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.GUI.MainScene.Scripts;
using Assets.Nimbatus.Scripts.Characters.Enemies.BossBehaviours;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies
{
    public class BossManager : MonoBehaviour
    {
        public ShowHealthBar BossHealthbar;
        /// <summary>
        /// StartBossBattle and EndBossBattle reach the health bar through Instance. They therefore
        /// need a manager that has run Awake and is not disabled.
        /// </summary>
        public static BossManager Instance = null;
        public Color[] BossColors;

        internal static List<BossEnemy> BossEnemyCache;
        internal static List<BossBehaviour> BossBehaviourCache;
        internal static BossEnemy ActiveBoss;

        public void Awake()
        {
            // Each Awake builds fresh lists and does not add to the old ones.
            LoadBossEnemyCache();
            LoadBossBehaviourCache();

            Instance = this;
        }

        public void OnDisable()
        {
            Instance = null;
            // After disabling, the caches stay empty until the next Awake refills them.
            BossEnemyCache.Clear();
            BossBehaviourCache.Clear();
            ActiveBoss = null;
            RuntimeGlobals.Camera.SecondTarget = null;
            PlayPlanetMusic.EndBossMusic();
        }

        private void LoadBossBehaviourCache()
        {
            BossBehaviourCache = new List<BossBehaviour>();

            var behaviours = Resources.LoadAll("Enemies", typeof(BossBehaviour)).OfType<BossBehaviour>();

            foreach (var behaviour in behaviours)
            {
                BossBehaviourCache.Add(behaviour);
            }
        }

        private void LoadBossEnemyCache()
        {
            BossEnemyCache = new List<BossEnemy>();

            var bosses = Resources.LoadAll("Enemies/Bosses", typeof(BossEnemy)).OfType<BossEnemy>();

            foreach (var boss in bosses)
            {
                BossEnemyCache.Add(boss);
            }
        }

        public static BossEnemy GetRandomBoss(int seed)
        {
            // A fixed seed gives the same draw as long as the cache holds the same bosses in the
            // same order.
            return GetRandomBoss(new System.Random(seed));
        }

        public static BossEnemy GetRandomBoss(System.Random random)
        {
            return BossEnemyCache.RandomItem(random);
        }

        public static BossBehaviour GetRandomBossBehaviour(int seed, bool focusPlayer)
        {
            return GetRandomBossBehaviour(new System.Random(seed), focusPlayer);
        }

        public static BossBehaviour GetRandomBossBehaviour(System.Random random, bool focusPlayer)
        {
            // Only behaviours whose FocusPlayer matches the argument are candidates for the random
            // pick.
            return BossBehaviourCache.Where(b => b.FocusPlayer == focusPlayer).ToList().RandomItem(random);
        }

        public void Update()
        {
            if (ActiveBoss != null)
            {
                RuntimeGlobals.Camera.SecondTarget = ActiveBoss.gameObject;
                // While a boss is active, the camera target and health bar are set again every
                // frame.
                Instance.BossHealthbar.Initialize(ActiveBoss.HealthPool);
            }
            else
            {
                // With no active boss, this runs every frame.
                PlayPlanetMusic.EndBossMusic();
            }
        }

        private static void StartBossBattle(BossEnemy boss)
        {
            // A nearer boss takes over: the battle of the one before ends.
            if (ActiveBoss != null)
            {
                ActiveBoss.EndBattle();
            }
            PlayPlanetMusic.StartBossMusic();
            ActiveBoss = boss;
            Instance.BossHealthbar.Initialize(ActiveBoss.HealthPool);
            ActiveBoss.StartBattle();
        }

        private static void EndBossBattle(BossEnemy boss)
        {
            // A boss that is not the active one leaves range without any effect.
            if (ActiveBoss == boss)
            {
                ActiveBoss.EndBattle();
                // The boss is healed to full, and so is each live part. A boss that is left
                // therefore starts the next encounter undamaged.
                boss.HealthPool.Heal(boss.HealthPool.MaxHealth);
                foreach (var part in boss.LiveParts)
                {
                    part.HealthPool.Heal(part.HealthPool.MaxHealth);
                }
                Instance.BossHealthbar.Hide();
                ActiveBoss = null;
                RuntimeGlobals.Camera.SecondTarget = null;
                PlayPlanetMusic.EndBossMusic();
            }
        }

        public static bool ShouldStart(BossEnemy bossEnemy)
        {
            // A repeated in-range report from the active boss returns false, so the battle is not
            // restarted.
            if (ActiveBoss == bossEnemy)
            {
                return false;
            }

            if (ActiveBoss == null)
            {
                return true;
            }

            // The reporting boss takes over only when it is strictly nearer the player. For
            // example, with the active boss 50 units away and the new one 30, this returns true.
            // At equal distances the active boss keeps the battle.
            if (Vector3.Distance(ActiveBoss.transform.position, RuntimeGlobals.NimbatusPlayer.transform.position) >
                Vector3.Distance(bossEnemy.transform.position, RuntimeGlobals.NimbatusPlayer.transform.position))
            {
                return true;
            }

            return false;
        }

        public static void IsInRange(BossEnemy boss)
        {
            if (ShouldStart(boss))
            {
                StartBossBattle(boss);
            }
        }

        public static void IsOutOfRange(BossEnemy boss)
        {
            EndBossBattle(boss);
        }
    }
}
