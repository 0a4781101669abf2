using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.BossBehaviours
{
    /// <summary>
    /// Points the boss away from the world origin and creeps outward while three forward rays find
    /// nothing on the enemy layer. It never returns, so it holds the behaviour list.
    /// </summary>
    public class HarvesterBehaviour : BossBehaviour
    {
        public int AttackRange;

        public override IEnumerator Run()
        {
            ShootSecondaryWeapons = false;
            ShootPrimaryWeapons = true;
            while (true)
            {
                if (Vector3.Distance(Boss.transform.position, RuntimeGlobals.NimbatusPlayer.transform.position) < AttackRange)
                    ShootSecondaryWeapons = true;
                else ShootSecondaryWeapons = false;

                // The angle comes from the boss position alone and turns the boss's up towards the
                // world origin.
                var angle = Mathf.Atan2(Boss.transform.position.y, Boss.transform.position.x) * Mathf.Rad2Deg + 90f;
                Boss.Rigidbody.MoveRotation(Quaternion.Lerp(Boss.Rigidbody.rotation, Quaternion.AngleAxis(angle, Vector3.forward), 5 * Time.fixedDeltaTime));

                // Moves only beyond 100 units from the origin and when the centre ray and the rays
                // offset 10 units to either side of the boss are clear for 50 units ahead.
                if (Boss.transform.position.magnitude > 100 &&
                    !Physics.Raycast(new Ray(Boss.transform.position, Boss.transform.up), 50, RuntimeGlobals.EnemyCollisionLayerMask) &&
                    !Physics.Raycast(new Ray(Boss.transform.position + Boss.transform.right * 10, Boss.transform.up), 50, RuntimeGlobals.EnemyCollisionLayerMask) &&
                    !Physics.Raycast(new Ray(Boss.transform.position - Boss.transform.right * 10, Boss.transform.up), 50, RuntimeGlobals.EnemyCollisionLayerMask))
                {
                    Boss.Rigidbody.MovePosition(Boss.transform.position + Boss.transform.up * 5 * Time.fixedDeltaTime);
                }

                yield return new WaitForFixedUpdate();
            }
        }
    }
}
