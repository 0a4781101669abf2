/*
 * Keeps the boss turned towards the player for a random time and, depending on the seed, also
 * pulls it towards the player. Initialize seeds UnityEngine.Random and draws the speeds, the
 * duration and the follow choice. Run acts on each fixed update and yields true at the end.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.BossBehaviours
{
    public class TargetPlayerBehaviour : BossBehaviour
    {
        public float MinTurnSpeed;
        public float MaxTurnSpeed;
        public float MinFollowSpeed;
        public float MaxFollowSpeed;
        public float MinDuration;
        public float MaxDuration;

        private float _followSpeed;
        private float _turnSpeed;
        private float _duration;
        private bool _followPlayer;
        private Vector3 _originalPos;

        public override void Initialize(BossEnemy boss)
        {
            base.Initialize(boss);
            Random.seed = Boss.Seed;
            _turnSpeed = Random.Range(MinTurnSpeed, MaxTurnSpeed);
            _duration = Random.Range(MinDuration, MaxDuration);
            _followSpeed = Random.Range(MinFollowSpeed, MaxFollowSpeed);
            // The integer Range gives 0 to 99, so 50 of the 100 values turn following on.
            _followPlayer = Random.Range(0, 100) < 50;
        }

        public override IEnumerator Run()
        {
            var time = 0f;
            _originalPos = Boss.Rigidbody.transform.position;
            while (time < _duration)
            {
                var angle = Mathf.Atan2(Boss.transform.position.y - RuntimeGlobals.NimbatusPlayer.transform.position.y, Boss.transform.position.x - RuntimeGlobals.NimbatusPlayer.transform.position.x) * Mathf.Rad2Deg + 90f;

                // The check uses the boss's current position, so once the boss has drifted 40
                // units from where Run began it stops closing in but keeps turning. Each move
                // covers _followSpeed*fixedDeltaTime of the gap; 1 and 0.02 s give 2%.
                if (_followPlayer && Vector2.Distance(Boss.Rigidbody.position, _originalPos) < BehaviourMaxRange)
                    Boss.Rigidbody.MovePosition(Vector3.Lerp(Boss.Rigidbody.position, RuntimeGlobals.NimbatusPlayer.transform.position, _followSpeed * Time.fixedDeltaTime));

                Boss.Rigidbody.MoveRotation(Quaternion.Lerp(Boss.Rigidbody.rotation, Quaternion.AngleAxis(angle, Vector3.forward), _turnSpeed * Time.fixedDeltaTime));

                time += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }

            yield return true;
        }
    }
}
