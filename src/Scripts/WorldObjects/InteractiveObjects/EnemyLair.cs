/*
 * Spawns enemies of one seeded type beside a destroyable lair while the player is within 100
 * units. WakeUp picks the seeds and starts CheckAndSpawnEnemy. That coroutine runs rounds of
 * SpawnRate searches, each for a free spot in a grid around the lair. SpawnEnemy instantiates the
 * enemy, counts it and restarts the cooldown, and Remove lowers the count again. Start tints the
 * particles by climate zone, and Save and Load keep only the type seed, so a reloaded lair spawns
 * the same enemy type with fresh weapons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Characters.Enemies;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.World.Terrain;
using Assets.Nimbatus.Scripts.World.Terrain.TerrainData;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects
{
    public class EnemyLair : DestroyableTerrainObject
    {
        /// <summary>
        /// The prefab chosen in WakeUp from EnemyManager.EnemyCache by _enemyTypeSeed; SpawnEnemy
        /// instantiates copies of it.
        /// </summary>
        internal Enemy SelectedEnemy;

        /// <summary>
        /// Cap on _currentNumberOfEnemies, which counts spawns minus Remove calls rather than
        /// Enemies.Count.
        /// </summary>
        public int MaxNumberOfEnemies = 10;

        /// <summary>
        /// Number of grid searches per round, each placing at most one enemy.
        /// </summary>
        public int SpawnRate = 2;

        /// <summary>
        /// Seconds that must pass since the last spawn before a new round starts.
        /// </summary>
        public float SpawnTime = 120;

        public ParticleSystem SpawnParticleSystem;

        public string SpawnSound;

        /// <summary>
        /// Climate zone color, or white without terrain generation; applied to the lair's particles
        /// and to each spawn effect.
        /// </summary>
        internal Color ColorModifier;

        internal NimbatusTerrainClimateZoneType ZoneType;

        /// <summary>
        /// Spawned instances; SpawnEnemy adds to it and Remove takes them out.
        /// </summary>
        internal readonly List<Enemy> Enemies = new List<Enemy>();

        private int _currentNumberOfEnemies;

        private float _lastSpawnTime;

        /// <summary>
        /// Drawn again on every WakeUp and shared by all enemies spawned after it.
        /// </summary>
        private int _enemyWeaponSeed;

        /// <summary>
        /// Kept across Save and Load so a loaded lair keeps the same enemy type.
        /// </summary>
        private int _enemyTypeSeed;

        public override void Start()
        {
            base.Start();

            // Without terrain generation ZoneType keeps its default value.
            if (RuntimeGlobals.WorldController.GenerateTerrain)
            {
                var climateZone = RuntimeGlobals.WorldController.ClimateZoneManager.GetClimateZone(transform.position);
                ColorModifier = climateZone.ClimateZoneColor;
                ZoneType = climateZone.ZoneType;
            }
            else
            {
                ColorModifier = Color.white;
            }

            // Only the first particle system found in the hierarchy is tinted.
            var emitter = GetComponentInChildren<ParticleSystem>();
            if (emitter != null)
            {
                emitter.startColor = ColorModifier;
            }
        }

        public override void WakeUp()
        {
            base.WakeUp();

            if (RunningModeSpecifics.Can(ERunningModeSpecific.SpawnEnemies))
            {
                // Lets the first round start at once: with SpawnTime 120 and Time.time 5, 5 -
                // (-120) = 125 > 120.
                _lastSpawnTime = -SpawnTime;
                _enemyWeaponSeed = Random.Range(0, 9999999);
                // A lair loaded from the level keeps its enemy type.
                if (!HasBeenLoaded)
                {
                    _enemyTypeSeed = Random.Range(0, 9999999);
                }
                // Runs after the seed branch so a loaded lair uses the seed that Load restored.
                SelectedEnemy = EnemyManager.EnemyCache.RandomItemSeed(_enemyTypeSeed);
                StartCoroutine(CheckAndSpawnEnemy());
            }
        }

        public IEnumerator CheckAndSpawnEnemy()
        {
            while (true)
            {
                // Distance is measured in the XY plane, so depth is ignored.
                if (_currentNumberOfEnemies < MaxNumberOfEnemies &&
                    Vector2.Distance(RuntimeGlobals.NimbatusPlayer.transform.position, transform.position) < 100 &&
                    Time.time - _lastSpawnTime > SpawnTime)
                {
                    for (var i = 0; i < SpawnRate; i++)
                    {

                        var enemySpawned = false;
                        // Offsets run x = -10..8 in steps of 2 and y = -5..4, column by column
                        // from (-10, -5), so the lowest-left free spot wins.
                        for (var x = -5; x < 5; x++)
                        {
                            if (enemySpawned)
                                break;
                            for (var y = -5; y < 5; y++)
                            {
                                if (enemySpawned)
                                    break;
                                // When the cap is hit mid-round the cooldown restarts and this
                                // search ends; later searches in the round stop here too.
                                if (_currentNumberOfEnemies >= MaxNumberOfEnemies)
                                {
                                    _lastSpawnTime = Time.time;
                                    enemySpawned = true;
                                    break;
                                }

                                var spawnPosition = transform.position + new Vector3(x * 2, y, 0);
                                spawnPosition.z = 0;

                                // A spot is blocked by anything in a sphere of radius 2 on
                                // PlayerCollisionLayerMask, or, with terrain, by volume of 0.5 or
                                // more or by missing terrain data.
                                var collided = Physics.CheckSphere(spawnPosition, 2,
                                    RuntimeGlobals.PlayerCollisionLayerMask);
                                if (RuntimeGlobals.WorldController.GenerateTerrain)
                                {
                                    var data = RuntimeGlobals.WorldController.ForeGroundTerrain.GetData(spawnPosition);
                                    if (data != null)
                                        collided = collided || data.Value.Volume >= .5f;
                                    else
                                        collided = true;
                                }

                                if (!collided)
                                {
                                    SpawnEnemy(spawnPosition);
                                    // Staggers spawns by 0.05 to 0.15 s; a search that finds no
                                    // spot runs all 100 checks in one frame.
                                    yield return new WaitForSeconds(Random.Range(.05f, .15f));
                                    enemySpawned = true;
                                }

                            }
                        }
                        // One frame between searches in a round.
                        yield return true;
                    }
                }

                yield return true;
            }
        }

        private void SpawnEnemy(Vector3 spawnPosition)
        {
            if (SpawnParticleSystem != null)
            {
                // The spawn effect takes the zone tint and is destroyed after 2 s.
                var spawnEvent = Instantiate(SpawnParticleSystem, spawnPosition, Quaternion.identity);
                spawnEvent.startColor = ColorModifier;
                spawnEvent.Play(true);
                Destroy(spawnEvent.gameObject, 2f);
            }

            var enemy = Instantiate(SelectedEnemy, spawnPosition, Quaternion.identity);
            // All enemies from one wake-up share _enemyWeaponSeed and get this lair passed in.
            enemy.Initialize(WorldController.DifficultyLevel, _enemyWeaponSeed, this, ZoneType);
            Enemies.Add(enemy);

            _currentNumberOfEnemies++;
            // The cooldown is measured from the latest enemy spawned, not from the start of the
            // round.
            _lastSpawnTime = Time.time;
        }

        public override void Die()
        {
            // Counted before base.Die runs.
            StatisticManager.AddValue(EStatisticValue.EnemyPortalsDestroyed);
            base.Die();
        }

        /// <summary>
        /// Reads must follow Save's order: base data, type seed. The enemies are not kept with the
        /// level, so a loaded lair counts only those it spawns again.
        /// </summary>
        public override void Load(BinaryReader reader)
        {
            base.Load(reader);
            _enemyTypeSeed = reader.ReadInt32();
        }

        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            writer.Write(_enemyTypeSeed);
        }

        /// <summary>
        /// Clamped at zero so extra calls never make the count negative.
        /// </summary>
        public void Remove(Enemy enemy)
        {
            // The count drops even for an enemy that is not in Enemies.
            _currentNumberOfEnemies = Mathf.Max(0, _currentNumberOfEnemies - 1);
            if (Enemies.Contains(enemy))
                Enemies.Remove(enemy);
        }
    }
}
