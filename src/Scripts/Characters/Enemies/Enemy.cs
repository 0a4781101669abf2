/*
 * Represents an enemy assembled at runtime from part prefabs chosen by seed, climate zone and
 * faction. One Initialize overload is given its zone and lair, and the other picks a zone from the
 * seed unless a faction is set. Start keeps the body kinematic and runs InitializeParts, which
 * builds the body and then wings, head and tail on its attach points. WakeUp makes it physical and
 * starts a loop that destroys it if it stays buried in terrain. Update keeps its chunk
 * registration current. Parts report their loss through UnregisterPart, which can end in Die.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects;
using Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Pickups;
using Assets.Nimbatus.Scripts.World.Terrain;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies
{
    [RequireComponent(typeof(Rigidbody))]
    public class Enemy : NimbatusWorldObject
    {
        protected List<EnemyPart> Parts;
        protected EnemyPart MainPart;
        protected System.Random RandomGenerator;
        protected NimbatusTerrainClimateZoneType ClimateZone;

        private bool _inPursuit = false;
        private bool _hasDied;
        public bool InPursuit
        {
            // FreezeEnemies hides pursuit without changing the stored flag, so pursuit resumes
            // when the freeze ends.
            get { return _inPursuit && !RuntimeGlobals.FreezeEnemies; }
            set { _inPursuit = value; }
        }
        public int WeaponCount { get; set; }
        public DifficultyLevel Level { get; private set; }
        public int MaxWeapons { get; private set; }
        public EnemyLair SpawnLair { get; private set; }
        public Vector3 HomePosition { get; private set; }
        public NimbatusTerrainChunk CurrentChunk { get; private set; }
        public int EnemySeed { get; private set; }
        protected EFactionType Faction;

        public virtual void Start()
        {
            // The enemy stays kinematic until WakeUp turns physics on.
            Rigidbody.isKinematic = true;

            StartCoroutine(InitializeParts());
            DeactivateGravity = true;
        }

        public void Initialize(DifficultyLevel level, int seed, EnemyLair spawnLair, NimbatusTerrainClimateZoneType zoneType)
        {
            Level = level;
            ClimateZone = zoneType;
            EnemySeed = seed;
            SpawnLair = spawnLair;
            Faction = EFactionType.None;
        }

        public void Initialize(DifficultyLevel level, int seed, EFactionType faction = EFactionType.None)
        {
            Level = level;
            EnemySeed = seed;
            // This generator is only used for the zone draw below. InitializeParts creates a new
            // one from EnemySeed, so part choice does not depend on the draws made here.
            RandomGenerator = new System.Random(EnemySeed);

            var climateZones = new List<NimbatusTerrainClimateZoneType>()
            {
                NimbatusTerrainClimateZoneType.Snow,
                NimbatusTerrainClimateZoneType.Rock,
                NimbatusTerrainClimateZoneType.Desert,
                NimbatusTerrainClimateZoneType.Lava,
                NimbatusTerrainClimateZoneType.Grass,
                NimbatusTerrainClimateZoneType.Forest
            };
            if (faction == EFactionType.None)
            {
                // The same seed always picks the same one of these six zones.
                ClimateZone = climateZones.RandomItem(RandomGenerator);
            }
            else
            {
                // Faction enemies use the None zone, so their parts come from the None entry of
                // EnemyPartCache.
                ClimateZone = NimbatusTerrainClimateZoneType.None;
            }
            Faction = faction;
        }

        /// <summary>
        /// Samples the foreground terrain density under the enemy at random intervals of 0.1 to 0.8
        /// seconds. The loop stops once terrain generation is off or the world controller is gone.
        /// </summary>
        private IEnumerator CheckTerrainCollision()
        {
            var count = 0;
            while (RuntimeGlobals.WorldController != null && RuntimeGlobals.WorldController.GenerateTerrain)
            {
                var terrainData = RuntimeGlobals.WorldController.ForeGroundTerrain.GetData(transform.position);

                // A sample with no terrain data neither counts nor resets the run.
                if (terrainData != null)
                {
                    float terrainDensity = terrainData.Value.Volume;

                    if (terrainDensity > 0.6f)
                    {
                        // Only consecutive dense samples count. For example, five samples above
                        // 0.6 followed by one of 0.5 reset the count to 0.
                        count++;

                        // The enemy is removed on the sixth consecutive dense sample.
                        if (count > 5)
                        {
                            if (CurrentChunk != null)
                            {
                                CurrentChunk.UnregisterWorldObject(this);
                            }

                            if (SpawnLair != null)
                            {
                                SpawnLair.Remove(this);
                            }

                            Destroy(gameObject);
                        }
                    }
                    else
                    {
                        count = 0;
                    }
                }

                yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.8f));
            }
        }

        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);

            // Only x and y of the home position are written. Load reads them back in the same
            // order after the base data, then the seed, and leaves z at 0.
            writer.Write(HomePosition.x);
            writer.Write(HomePosition.y);
            writer.Write(EnemySeed);
        }

        public override void Load(BinaryReader reader)
        {
            base.Load(reader);
            var x = reader.ReadSingle();
            var y = reader.ReadSingle();

            HomePosition = new Vector3()
            {
                x = x,
                y = y,
            };
            EnemySeed = reader.ReadInt32();
        }

        public override void WakeUp()
        {
            Rigidbody.isKinematic = false;

            StartCoroutine(CheckTerrainCollision());
        }

        public IEnumerator InitializeParts()
        {
            Parts = new List<EnemyPart>();

            RandomGenerator = new System.Random(EnemySeed);
            // The upper bound is exclusive, so MaxWeapons is 1 or 2.
            MaxWeapons = RandomGenerator.Next(1, 3);

            // Parts are drawn from RandomGenerator in a fixed order: body, left wing, right wing,
            // head, tail. Changing this order changes which enemy a given seed produces. Each
            // attach step does nothing when no body was found.
            MainPart = CreateBody();
            AttachWings(MainPart);
            AttachHead(MainPart);
            AttachTail(MainPart);

            yield return true;
        }

        private EnemyPart CreateBody()
        {
            // Seeding Unity's global generator with EnemySeed makes the scale repeat for the same
            // seed. It also resets that shared generator for every other user.
            UnityEngine.Random.seed = EnemySeed;
            var scale = UnityEngine.Random.Range(0.4f, 1f);

            // Mass shrinks with the drawn scale. For example, a mass of 10 at scale 0.5 becomes 5.
            Rigidbody.mass *= scale;

            var bodyPart = EnemyManager.GetPart(EnemyPartType.Body, ClimateZone, Faction, RandomGenerator);

            if (bodyPart != null)
            {
                var enemyPart = Instantiate(bodyPart, transform.position, transform.rotation);
                enemyPart.transform.parent = transform;
                enemyPart.transform.localScale = new Vector3(scale, scale, 1);
                Parts.Add(enemyPart);
                // The body has no parent part and is given the Up direction.
                enemyPart.InitializePart(this, null, AttachPointDirection.Up);

                return enemyPart;
            }

            return null;
        }

        private void AttachWings(EnemyPart bodyPart)
        {
            if (bodyPart != null)
            {
                // Only the first attach point facing each side is used, so a body gets at most one
                // wing on each side.
                var leftAttachPoint =
                    bodyPart.AttachPoints.FirstOrDefault(
                        attachPoint => attachPoint.Direction == AttachPointDirection.Left);
                var rightAttachPoint =
                    bodyPart.AttachPoints.FirstOrDefault(attachPoint => attachPoint.Direction == AttachPointDirection.Right);

                if (leftAttachPoint != null)
                {
                    AttachPart(bodyPart, leftAttachPoint, EnemyPartType.Wing);
                }

                if (rightAttachPoint != null)
                {
                    AttachPart(bodyPart, rightAttachPoint, EnemyPartType.Wing);
                }
            }
        }

        private void AttachTail(EnemyPart bodyPart)
        {
            if (bodyPart != null)
            {
                var tailAttachPoint =
                    bodyPart.AttachPoints.FirstOrDefault(
                        attachPoint => attachPoint.Direction == AttachPointDirection.Down);

                if (tailAttachPoint != null)
                {
                    AttachPart(bodyPart, tailAttachPoint, EnemyPartType.Tail);
                }
            }
        }

        private void AttachHead(EnemyPart bodyPart)
        {
            if (bodyPart != null)
            {
                var headAttachPoint =
                    bodyPart.AttachPoints.FirstOrDefault(
                        attachPoint => attachPoint.Direction == AttachPointDirection.Up);

                if (headAttachPoint != null)
                {
                    AttachPart(bodyPart, headAttachPoint, EnemyPartType.Head);
                }
            }
        }

        private void AttachPart(EnemyPart parentPart, EnemyPartAttachPoint parentAttachPoint, EnemyPartType partType)
        {
            var partPrefab = EnemyManager.GetPart(partType, ClimateZone, Faction, RandomGenerator, parentAttachPoint);

            if (partPrefab != null)
            {
                // This GetPart overload returns UnityEngine.Object, hence the cast.
                var enemyPart = (EnemyPart)Instantiate(partPrefab, transform.position, transform.rotation);
                // The child takes the body's scale before its dock position is computed. It is
                // parented to the enemy only afterwards.
                enemyPart.transform.localScale = parentPart.transform.localScale;
                enemyPart.CalculatePartDockPosition(parentAttachPoint);
                enemyPart.transform.parent = transform;
                Parts.Add(enemyPart);
                enemyPart.InitializePart(this, parentPart, parentAttachPoint.Direction);
            }
        }

        public override void Update()
        {
            base.Update();

            if (transform == null)
            {
                return;
            }

            // Check if it is inside a chunk
            if (RuntimeGlobals.WorldController != null && RuntimeGlobals.WorldController.GenerateTerrain && !RuntimeGlobals.IsGameOver && !RuntimeGlobals.IsGamePaused)
            {
                var chunk = RuntimeGlobals.WorldController.ForeGroundTerrain.GetChunkAtPosition(transform.position);

                // On a chunk change, the enemy leaves the old chunk before joining the new one.
                // When no chunk is found, CurrentChunk keeps its old value.
                if (CurrentChunk != null && chunk != null && CurrentChunk != chunk)
                {
                    CurrentChunk.UnregisterWorldObject(this);
                    chunk.RegisterWorldObject(this);
                    CurrentChunk = chunk;
                }
                else if (chunk != null)
                {
                    // This branch also runs every frame while the chunk stays the same, so
                    // RegisterWorldObject is called again each time.
                    chunk.RegisterWorldObject(this);
                    CurrentChunk = chunk;
                }
            }

            // Home follows the lair when the enemy came from one, and otherwise its own current
            // position, updated every frame.
            HomePosition = SpawnLair != null ? SpawnLair.transform.position : transform.position;
        }
        
        public void Die()
        {
            // The last part's death and the main part's both end here; the enemy dies once.
            if (_hasDied)
            {
                return;
            }
            _hasDied = true;

            if (CurrentChunk != null)
            {
                CurrentChunk.UnregisterWorldObject(this);
            }

            if (SpawnLair != null)
            {
                SpawnLair.Remove(this);
            }

            // Each pickup prefab rolls ShouldDrop on its own, so several pickups can drop from one
            // kill.
            foreach (var pickup in ItemManager.Pickups)
            {
                if (pickup.ShouldDrop())
                {
                    Instantiate(pickup, transform.position, Quaternion.identity);
                }
            }

            StatisticManager.AddValue(EStatisticValue.EnemiesKilled, 1, EStatisticValueGroup.Player);

            if (RunningModeSpecifics.Has(ERunningModeSpecific.ItemDrops))
            {
                ItemManager.UnlockRandomDroneItem();
            }

            Destroy(gameObject);
        }

        public void UnregisterPart(EnemyPart enemyPart)
        {
            // Children of the removed part are passed up to its own parent, so the parent chain
            // skips the removed part.
            foreach (var part in Parts)
            {
                if (part.ParentPart == enemyPart)
                {
                    part.ParentPart = enemyPart.ParentPart;
                }
            }

            // A part that is not in the list only triggers the reparenting above and the empty
            // check below.
            if (Parts.Contains(enemyPart))
            {
                enemyPart.transform.parent = null;
                Parts.Remove(enemyPart);
                Destroy(enemyPart.gameObject);

                if (enemyPart == MainPart)
                {
                    // Losing the main part kills every remaining part. A copy is iterated so that
                    // Parts can change while the loop runs.
                    foreach (var part in Parts.Where(p => p != enemyPart).ToList())
                    {
                        part.HealthPool.Die();
                    }
                }
            }

            // When the last part is gone, the whole enemy dies.
            if (Parts.Count == 0)
            {
                Die();
            }
        }

        public bool IsEffectActiveInParts(ECombatEffect effect)
        {
            // Parts is null before InitializeParts has run, and the result then is false.
            if (Parts == null) return false;

            // Destroyed parts and parts without an effect receiver are skipped.
            return Parts.Where(part => part != null).Any(part => part.EffectReceiver != null && part.EffectReceiver.IsActive(effect));
        }
    }
}
