/*
 * Base class for boss behaviours: each one is a MonoBehaviour whose Run coroutine drives the
 * boss's Rigidbody. While the boss keeps IsRunning set, FixedUpdate orders the boss's weapons on
 * or off every physics step, and FocusPlayer picks which set fires. MoveTowards and RotateTowards
 * are shared coroutines that add startPos to targetPos to get the goal, so callers pass either
 * zero and an absolute point or a base point and an offset.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.BossBehaviours
{
    public abstract class BossBehaviour : MonoBehaviour
    {
        internal static readonly int BehaviourMaxRange = 40;
        internal static readonly int BossfightRange = 60;
        public bool FocusPlayer;

        internal BossEnemy Boss;
        internal bool IsRunning;
        internal bool ShootSecondaryWeapons;
        internal bool ShootPrimaryWeapons;

        public abstract IEnumerator Run();

        public virtual void Initialize(BossEnemy bossEnemy)
        {
            Boss = bossEnemy;
            ShootSecondaryWeapons = !FocusPlayer;
            ShootPrimaryWeapons = FocusPlayer;
        }
        public void FixedUpdate()
        {
            // When IsRunning is false, no weapon calls are made at all.
            if (IsRunning)
            {
                if (ShootSecondaryWeapons)
                    Boss.ShootSecondaryWeapons(true);
                else
                    Boss.ShootSecondaryWeapons(false);

                if (ShootPrimaryWeapons)
                    Boss.ShootMainWeapons(true);
                else
                    Boss.ShootMainWeapons(false);
            }
        }

        public static IEnumerator MoveTowards(BossEnemy boss, Vector3 startPos, Vector3 targetPos, float moveSpeed, float turnSpeed, bool rotate = true)
        {
            // Keeps the boss on its current depth plane: startPos + targetPos has the boss's depth.
            targetPos.z = boss.Rigidbody.position.z - startPos.z;

            // Turns the speed into a fraction of the path: t rises by
            // moveSpeed*50*fixedDeltaTime/distance each step, so the boss covers moveSpeed*50
            // units a second. Example: moveSpeed 0.7 over 35 units gives t += 0.02 per 0.02 s
            // step, which is 50 steps. A zero distance gives an infinite rate, so the first step
            // lands on the target.
            moveSpeed = (moveSpeed * 50f) / Vector3.Distance(boss.Rigidbody.position, startPos + targetPos);
            var originalPos = boss.Rigidbody.position;
            var t = 0f;
            // Ends once t reaches 1, where Lerp, clamping t, lands on the target, even when the boss
            // is held back on its way.
            while (t < 1)
            {
                if (rotate)
                {
                    var angle = Mathf.Atan2(boss.transform.position.y - (startPos + targetPos).y, boss.transform.position.x - (startPos + targetPos).x) * Mathf.Rad2Deg + 90f;
                    boss.Rigidbody.MoveRotation(Quaternion.Lerp(boss.Rigidbody.rotation, Quaternion.AngleAxis(angle, Vector3.forward), turnSpeed * Time.fixedDeltaTime));
                }

                // Lerps from the position at entry, not the current one, so the path is a straight
                // line whose progress depends only on t.
                boss.Rigidbody.MovePosition(Vector3.Lerp(originalPos, startPos + targetPos, t += moveSpeed * Time.fixedDeltaTime));
                yield return new WaitForFixedUpdate();
            }
            yield return true;
        }

        public static IEnumerator RotateTowards(BossEnemy boss, Vector3 startPos, Vector3 targetPos, float turnSpeed)
        {
            var t = 0f;
            while (t < 1)
            {
                var angle = Mathf.Atan2(boss.transform.position.y - (startPos + targetPos).y, boss.transform.position.x - (startPos + targetPos).x) * Mathf.Rad2Deg + 90;
                // The accumulated t is the Lerp fraction, so each step turns a growing share of
                // the remaining angle. Once t reaches 1 the boss lands on the target; turnSpeed
                // 0.5 with 0.02 s steps takes 100 steps.
                boss.Rigidbody.MoveRotation(Quaternion.Lerp(boss.Rigidbody.rotation, Quaternion.AngleAxis(angle, Vector3.forward), t += turnSpeed * Time.fixedDeltaTime));
                yield return new WaitForFixedUpdate();
            }
            yield return true;
        }
    }
}
