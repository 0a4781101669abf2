/*
 * Spawns waves of random enemies around a fixed point, with difficulty rising over time. The first
 * Awake loads every Enemy and EnemyPart under Resources/Enemies into static caches, which all
 * spawn points share. The coroutine started in Start spawns EnemiesPerWave enemies every
 * TimePerWave seconds. Each enemy is picked at random, but all enemies in a wave share one seed.
 * There is no cap on how many are alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.Characters.Enemies;
using Assets.Nimbatus.Scripts.Characters.Enemies.Behaviours;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using Assets.Nimbatus.Scripts.World;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects
{
    public class EnemySpawnPoint : MonoBehaviour
    {
        /// <summary>
        /// Static caches that stay loaded across instances; if the folder yields no Enemy, every
        /// Awake loads them again.
        /// </summary>
        internal static List<Enemy> EnemyCache = new List<Enemy>();
        internal static List<EnemyPart> EnemyPartCache = new List<EnemyPart>();
        public DifficultyLevel StartDifficulty;
        public int EnemiesPerWave;
        public int WavesPerLevel;

        public float TimePerWave = 120;


        public void Awake()
        {
            if (EnemyCache.Count <= 0)
            {
                LoadAllEnemies();
            }
        }

        public void Start()
        {
            if(RunningModeSpecifics.Can(ERunningModeSpecific.SpawnEnemies))
                StartCoroutine(CheckAndSpawnEnemy());
        }

        private  void LoadAllEnemies()
        {
            // Get All Enemies
            EnemyCache = Resources.LoadAll("Enemies", typeof(Enemy)).OfType<Enemy>().ToList();
            // Get All Parts
            EnemyPartCache = Resources.LoadAll("Enemies", typeof(EnemyPart)).OfType<EnemyPart>().ToList();
        }

        public IEnumerator CheckAndSpawnEnemy()
        {
            // Starting at -TimePerWave lets the first wave spawn right away.
            var lastSpawnTime = -TimePerWave;
            var currentLevel = StartDifficulty;
            var wavecount = 0;
            while (true)
            {
                if (Time.time - lastSpawnTime > TimePerWave)
                {
                    var waveSeed = UnityEngine.Random.Range(0, 999999);
                    for (var i = 0; i < EnemiesPerWave; i++)
                    {

                        var enemySpawned = false;
                        for (var x = -5; x < 5; x++)
                        {
                            if (enemySpawned)
                                break;
                            for (var y = -5; y < 5; y++)
                            {
                                if (enemySpawned)
                                    break;
                                // The same grid as the lair uses: x = -10..8 in steps of 2 and y =
                                // -5..4, with only a physics check and no terrain test.
                                var spawnPosition = transform.position + new Vector3(x * 2, y, 0);
                                spawnPosition.z = 0;

                                var collided = Physics.CheckSphere(spawnPosition, 2, RuntimeGlobals.PlayerCollisionLayerMask);

                                if (!collided)
                                {
                                    SpawnEnemy(spawnPosition, currentLevel, waveSeed);
                                    // The next wave is timed from the last enemy spawned. If a
                                    // wave places nothing, the timer stays old and another wave
                                    // starts on the next frame.
                                    lastSpawnTime = Time.time;
                                    enemySpawned = true;
                                }
                                // Waits one frame per grid cell, so a single search can take up to
                                // 100 frames.
                                yield return true;
                            }
                        }
                        yield return true;
                    }

                    // A wave counts even if no enemy was placed.
                    wavecount++;
                    // The level rises after every WavesPerLevel waves, capped at 3.
                    if (wavecount >= WavesPerLevel)
                    {
                        wavecount = 0;
                        // With WavesPerLevel 0 or less the level rises after every wave. For
                        // example, from int level 1 with WavesPerLevel 2, waves 1 and 2 run at 1,
                        // waves 3 and 4 at 2, and later waves at 3.
                        currentLevel = (DifficultyLevel)Mathf.Min(3, (int)currentLevel + 1);
                    }
                }
                yield return true;
            }
        }

        private void SpawnEnemy(Vector3 spawnPosition, DifficultyLevel level, int seed)
        {
            // Picks from the shared cache, which must hold at least one enemy.
            var randomEnemy = EnemyCache.RandomItem();
            var enemy = Instantiate(randomEnemy, spawnPosition, Quaternion.identity);

            var flockingBehaviour = enemy.GetComponent<FlockingBehaviour>();
            // Every enemy prefab spawned here needs a FlockingBehaviour component.
            flockingBehaviour.FollowDistance = 10000;
            enemy.Initialize(level, seed, EFactionType.None);
        }
    }
}
