/*
 * Base for placeable world areas that host a boss. It keeps a boss seed and a destroyed flag,
 * which are saved and loaded in that order, and it spawns the boss on WakeUp unless the boss was
 * destroyed. IsTerrainBlocked tells terrain generation which points the area covers, as a circle
 * or a rectangle with wavy edges.
 */
using System.IO;
using Assets.Nimbatus.Scripts.Characters.Enemies;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.WorldLocations
{
    public class WorldLocationObject : PlaceableWorldObject
    {
        public Transform BossEnemySpawnPoint;
        public float Radius;
        public int SizeX;
        public int SizeY;
        internal bool ToBeRemoved;
        internal Vector2 Location;
        internal bool IsRebuilding;

        private int _bossSeed;

        private bool _bossDestroyed;

        public virtual void Start()
        {
            if (!HasBeenLoaded)
            {
                // Rolls a seed of 0–9999 only for a fresh location; a loaded location keeps its
                // saved seed.
                _bossSeed = Random.Range(0, 10000);
            }
        }

        public override void WakeUp()
        {
            if (!_bossDestroyed && BossEnemySpawnPoint != null)
            {
                // The seed is used both to pick the boss and to initialise it, and the instance is
                // parented to the spawn point.
                var enemyInstance =
                    Instantiate(BossManager.GetRandomBoss(_bossSeed), BossEnemySpawnPoint.position, BossEnemySpawnPoint.rotation);

                enemyInstance.Initialize(_bossSeed, this);
                enemyInstance.transform.parent = BossEnemySpawnPoint;
            }
        }

        public virtual bool IsTerrainBlocked(Vector2 locationPosition, Vector3 worldPosition)
        {
            // Each coordinate is shifted by up to 5 units by a sine of the other, and the second
            // line uses the already shifted x, so the boundaries wave; at y about 31.4, sin(1.57)
            // is 1 and x moves by +5.
            worldPosition.x += 5 * Mathf.Sin(worldPosition.y * 0.05f);
            worldPosition.y += 5 * Mathf.Sin(worldPosition.x * 0.05f);

            // A positive Radius selects a circle test; otherwise the test is an inclusive SizeX by
            // SizeY rectangle centred on locationPosition.
            if(Radius > 0)
            {
                return Vector2.Distance(locationPosition, worldPosition) < Radius;
            }

            return worldPosition.x >= locationPosition.x - SizeX / 2f &&
                   worldPosition.x <= locationPosition.x + SizeX / 2f &&
                   worldPosition.y >= locationPosition.y - SizeY / 2f &&
                   worldPosition.y <= locationPosition.y + SizeY / 2f;
        }

        public override void Load(BinaryReader reader)
        {
            // Read in the order Save writes them: an int, then a bool.
            _bossSeed = reader.ReadInt32();
            _bossDestroyed = reader.ReadBoolean();
        }

        public override void Save(BinaryWriter writer)
        {
            writer.Write(_bossSeed);
            writer.Write(_bossDestroyed);
        }

        public void SetBossDestroyed()
        {
            _bossDestroyed = true;
        }
    }
}
