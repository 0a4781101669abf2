/*
 * World event that spawns SpawnCount bosses spaced evenly on a circle of radius SpawnHeight around
 * the origin, one per frame, then removes itself and destroys its object.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Characters.Enemies;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Events
{
    public class BossAttackEvent : WorldEvent
    {
        public BossEnemy BossPrefab;
        public ParticleSystem SpawnParticleSystem;
        public string SpawnSound;
        public int SpawnCount;
        public int SpawnHeight;

        protected override void RunEvent()
        {
            StartCoroutine(SpawnBosses());
        }

        public IEnumerator SpawnBosses()
        {
            for (var i = 0; i < SpawnCount; i++)
            {
                // Example with SpawnCount 4: i = 1 gives circlePos 0.25 and angle π/2, so the boss
                // sits at (SpawnHeight, 0).
                float circlePos = i*1f/SpawnCount;
                float angle = circlePos * (Mathf.PI*2);
                float x = Mathf.Sin(angle)*SpawnHeight;
                float y = Mathf.Cos(angle)*SpawnHeight;
                var pos = new Vector3(x, y, 0f);
                // Subtracting 90° turns the local up axis to point away from the origin; at
                // (SpawnHeight, 0) the angle is −90°.
                float rotAngle = Mathf.Atan2(pos.y, pos.x) * 180/Mathf.PI - 90;

                SpawnBoss(pos, Quaternion.AngleAxis(rotAngle, Vector3.forward));
                yield return true;
            }
            WorldEventManager.RemoveEvent(this);
            Destroy(gameObject);
        }

        private void SpawnBoss(Vector3 position, Quaternion rotation)
        {
            // A spot with the player within 5 units is skipped with no retry, so fewer bosses may
            // appear.
            var playerColliding = Physics.CheckSphere(position, 5f, RuntimeGlobals.PlayerCollisionLayerMask);

            if (!playerColliding)
            {
                if (SpawnParticleSystem != null)
                {
                    var ps = Instantiate(SpawnParticleSystem, position, rotation);
                    if (!string.IsNullOrEmpty(SpawnSound))
                    {
                        AudioController.Play(SpawnSound, ps.transform);
                    }
                    ps.Play(true);
                    // The effect object is destroyed once its duration has passed.
                    Destroy(ps.gameObject, ps.duration);
                }

                var boss = Instantiate(BossPrefab, position, rotation);
                boss.Initialize(Random.Range(0, 100), null);
            }
        }
    }
}
