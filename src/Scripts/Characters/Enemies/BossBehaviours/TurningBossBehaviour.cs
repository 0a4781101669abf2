/*
 * Spins the boss in place about z at a random rate for a random time. The direction is drawn from
 * the boss's System.Random before UnityEngine.Random is seeded for the rate and duration.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.BossBehaviours
{
    public class TurningBossBehaviour : BossBehaviour
    {
        public float MinDuration;
        public float MaxDuration;
        public float MinSpeed;
        public float MaxSpeed;

        internal float Duration;
        internal float Speed;
        internal bool ClockWise;

        public override void Initialize(BossEnemy boss)
        {
            base.Initialize(boss);
            ClockWise = Boss.RandomGenerator.Next(0, 10) > 5;
            Random.seed = Boss.Seed;
            Duration = Random.Range(MinDuration, MaxDuration);
            Speed = Random.Range(MinSpeed, MaxSpeed);
        }

        public override IEnumerator Run()
        {
            var time = 0f;
            while (time < Duration)
            {
                // The sign of the z step picks the spin direction; a negative step turns clockwise.
                var eulerRot = Quaternion.Euler(0, 0, ClockWise ? -Time.fixedDeltaTime * Speed : Time.fixedDeltaTime * Speed); 
                // Quaternion.Euler takes degrees, so Speed is degrees per second; Speed 90 over a
                // 4 second Duration turns one full round.
                Boss.Rigidbody.MoveRotation(Boss.Rigidbody.rotation * eulerRot);

                time += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
