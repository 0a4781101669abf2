/*
 * Flies the boss through a list of offsets from the position it held when Run started, turning to
 * face each one and then moving to it at a random speed. An empty list ends Run at once.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.BossBehaviours
{
    public class MoveBossBehaviour : BossBehaviour
    {
        public float MinSpeed;
        public float MaxSpeed;
        public Vector3[] RelativeTargetPositions;

        internal float TurnSpeed = 0.5f;
        internal float Speed;

        public override void Initialize(BossEnemy boss)
        {
            base.Initialize(boss);
            Random.seed = Boss.Seed;

            Speed = Random.Range(MinSpeed, MaxSpeed);
        }

        public override IEnumerator Run()
        {
            var originalPos = Boss.Rigidbody.position;

            foreach (var targetPosition in RelativeTargetPositions)
            {
                var targetPos = targetPosition;
                // Clamps x and y into ±40 around the start, so (55, -10) becomes (40, -10). z is
                // left alone because MoveTowards resets it.
                targetPos.x = Mathf.Min(targetPos.x, BehaviourMaxRange);
                targetPos.x = Mathf.Max(targetPos.x, -BehaviourMaxRange);
                targetPos.y = Mathf.Min(targetPos.y, BehaviourMaxRange);
                targetPos.y = Mathf.Max(targetPos.y, -BehaviourMaxRange);

                yield return StartCoroutine(RotateTowards(Boss, originalPos, targetPos, TurnSpeed));
                yield return StartCoroutine(MoveTowards(Boss, originalPos, targetPos, Speed, TurnSpeed));
                yield return true;
            }

        }
    }
}
