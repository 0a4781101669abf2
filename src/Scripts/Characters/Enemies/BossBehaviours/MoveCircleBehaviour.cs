/*
 * Flies the boss round a circle of random radius centred on where Run began, for a random number
 * of rounds. It steers MoveTowards to a new point on the circle each iteration, after a first move
 * onto the circle.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.BossBehaviours
{
    public class MoveCircleBehaviour : BossBehaviour
    {
        public float MinSpeed;
        public float MaxSpeed;
        public float MinRadius;
        public float MaxRadius;
        public int MinRounds;
        public int MaxRounds;

        internal float TurnSpeed = 5;
        internal bool ClockWise;
        internal int Rounds;
        internal float Speed;
        internal float Radius;

        public override void Initialize(BossEnemy boss)
        {
            base.Initialize(boss);
            Random.seed = Boss.Seed;
            Speed = Random.Range(MinSpeed, MaxSpeed);
            Radius = Random.Range(MinRadius, MaxRadius);
            Rounds = Random.Range(MinRounds, MaxRounds);
            // This draw comes from the boss's System.Random, not the seeded UnityEngine.Random.
            // Next(0, 10) gives 0 to 9, so 4 values of 10 set the flag, which makes the angle grow
            // rather than shrink.
            ClockWise = Boss.RandomGenerator.Next(0, 10) > 5;
        }

        public override IEnumerator Run()
        {
            var originalPos = Boss.Rigidbody.position;
            // Speed is the seconds per round, so angleSpeed is in radians per second. Speed 4
            // gives about 1.57 rad/s.
            var angleSpeed = 2 * Mathf.PI / Speed;
            var angle = angleSpeed * Time.fixedDeltaTime;
            var time = 0f;
            var targetPosition = new Vector3(Mathf.Cos(angle) * Radius, Mathf.Sin(angle) * Radius, 0);
            yield return StartCoroutine(MoveTowards(Boss, originalPos, targetPosition, 1, TurnSpeed));
            while (time < Speed * Rounds)
            {
                if (ClockWise)
                    angle += angleSpeed * Time.fixedDeltaTime;
                else
                    angle -= angleSpeed * Time.fixedDeltaTime;

                targetPosition = new Vector3(Mathf.Cos(angle) * Radius, Mathf.Sin(angle) * Radius, 0);
                // With moveSpeed 1, MoveTowards moves 50 units a second, so a chord under one unit
                // finishes in one 0.02 s step; radius 20 at Speed 4 gives chords of about 0.63.
                // Each point adds one step to time even when it takes longer.
                yield return StartCoroutine(MoveTowards(Boss, originalPos, targetPosition, 1, TurnSpeed));
                time += Time.fixedDeltaTime;
            }

            yield return true;
        }
    }
}
