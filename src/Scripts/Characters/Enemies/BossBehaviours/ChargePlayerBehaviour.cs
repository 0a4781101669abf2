/*
 * Charges the boss at the player a random number of times. Each time it turns to a locked-in
 * player position and then dashes straight to it at a random speed.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.BossBehaviours
{
    public class ChargePlayerBehaviour : BossBehaviour
    {
        public float MinSpeed;
        public float MaxSpeed;
        public int MinTimes;
        public int MaxTimes;

        internal float TurnSpeed = 0.5f;
        internal int Times;
        internal float Speed;

        public override void Initialize(BossEnemy boss)
        {
            base.Initialize(boss);
            Random.seed = Boss.Seed;

            Speed = Random.Range(MinSpeed, MaxSpeed);
            // The integer Range excludes MaxTimes, so Times lies between MinTimes and MaxTimes -
            // 1.
            Times = Random.Range(MinTimes, MaxTimes);
        }

        public override IEnumerator Run()
        {
            var originalPos = Boss.Rigidbody.position;
            var count = 0;
            var tries = 0;
            // The tries counter caps the loop at twice Times. A try whose locked point lies 40 or
            // more units from where Run began only turns, so with Times 3 and a distant player Run
            // ends after 6 turns and no charge.
            while (count < Times && tries < Times * 2)
            {
                var lockPos = RuntimeGlobals.NimbatusPlayer.transform.position;

                yield return StartCoroutine(RotateTowards(Boss, Vector3.zero, lockPos, TurnSpeed));

                if (Vector2.Distance(lockPos, originalPos) < BehaviourMaxRange)
                {
                    yield return StartCoroutine(MoveTowards(Boss, Vector3.zero, lockPos, Speed, TurnSpeed));
                    count++;
                }

                tries++;
                yield return true;
            }
        }
    }
}
