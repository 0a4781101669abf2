/*
 * Runs a set of enemy weapons one at a time while something on the player's layer is inside the
 * trigger. Trigger enter and exit only flip _isRunning. The coroutine started in Start polls that
 * flag every frame and, when it is set, turns each weapon on for 3 seconds in turn. A stop takes
 * effect only after the loop has gone through every weapon in Weapons.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Characters.Enemies.Weapons;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DungeonObjects
{
    public class WeaponTrap : MonoBehaviour
    {
        public EnemyWeapon[] Weapons;

        private bool _isRunning;

        public void Start()
        {
            StartCoroutine(SynchronizeShooting());
        }
        
        public void OnTriggerEnter(Collider other)
        {
            // Any collider on the same layer as the player starts the trap, not only the player
            // object.
            if (other.gameObject.layer == RuntimeGlobals.NimbatusPlayer.gameObject.layer)
            {
                StartShooting();
            }
        }

        public void OnTriggerExit(Collider other)
        {
            if (other.gameObject.layer == RuntimeGlobals.NimbatusPlayer.gameObject.layer)
            {
                StopShooting();
            }
        }

        public void StartShooting()
        {
            _isRunning = true;
        }

        public void StopShooting()
        {
            _isRunning = false;
        }

        public IEnumerator SynchronizeShooting()
        {
            while (true)
            {
                if (_isRunning)
                {
                    // The flag is read once per cycle, so leaving mid-cycle still fires the
                    // remaining weapons.
                    foreach (var weapon in Weapons)
                    {
                        weapon.IsShooting = true;
                        yield return new WaitForSeconds(3f);
                        weapon.IsShooting = false;
                    }
                }

                // Waits one frame before checking the flag again.
                yield return true;
            }
        }

    }
}
