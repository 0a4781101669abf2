/*
 * Moves the boss away from the player for a random time while keeping it turned towards them.
 * Initialize seeds UnityEngine.Random with the boss seed and draws the turn speed, duration and
 * follow speed from the inspector ranges. Run recomputes the flee direction on each fixed step and
 * yields true once the time is used up.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.BossBehaviours
{
    public class AvoidPlayerBehaviour : BossBehaviour
    {
        public float MinTurnSpeed;
        public float MaxTurnSpeed;
        public float MinFollowSpeed;
        public float MaxFollowSpeed;
        public float MinDuration;
        public float MaxDuration;

        internal float FollowSpeed;
        internal float TurnSpeed;
        internal float Duration;

        private Vector3 _originalPos;

        public override void Initialize(BossEnemy boss)
        {
            base.Initialize(boss);
            Random.seed = Boss.Seed;

            TurnSpeed = Random.Range(MinTurnSpeed, MaxTurnSpeed);
            Duration = Random.Range(MinDuration, MaxDuration);
            FollowSpeed = Random.Range(MinFollowSpeed, MaxFollowSpeed);
        }

        public override IEnumerator Run()
        {
            var time = 0f;
            _originalPos = Boss.Rigidbody.transform.position;
            while (time < Duration)
            {
                // Adding 90 degrees to the angle of the player-to-boss vector turns the boss's up
                // towards the player.
                var angle = Mathf.Atan2(Boss.transform.position.y - RuntimeGlobals.NimbatusPlayer.transform.position.y, Boss.transform.position.x - RuntimeGlobals.NimbatusPlayer.transform.position.x) * Mathf.Rad2Deg + 90f;
                var direction = Boss.Rigidbody.position - RuntimeGlobals.NimbatusPlayer.transform.position;
                direction.z = 0;

                // The boss flees only while the player is within 40 units and the point it heads
                // for stays within 40 units of where Run began. Example: boss at (0,0) and player
                // at (10,0) give direction (-10,0) and target (-20,0), 20 units from the start, so
                // it moves. With FollowSpeed 2 and a 0.02 s step it covers 4% of the 10 units,
                // 0.4.
                if (Vector2.Distance(Boss.Rigidbody.position, RuntimeGlobals.NimbatusPlayer.transform.position) < BehaviourMaxRange &&
                    Vector2.Distance(Boss.Rigidbody.position + direction, _originalPos) < BehaviourMaxRange)
                {
                    Boss.Rigidbody.MovePosition(Vector3.Lerp(Boss.Rigidbody.position, Boss.Rigidbody.position + direction, FollowSpeed * Time.fixedDeltaTime));
                }

                Boss.Rigidbody.MoveRotation(Quaternion.Lerp(Boss.Rigidbody.rotation, Quaternion.AngleAxis(angle, Vector3.forward), TurnSpeed * Time.fixedDeltaTime));

                time += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }

            yield return true;
        }
    }
}
