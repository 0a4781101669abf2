/*
 * Each frame, shoots the weapon while the player is strictly within Range in the XY plane, and
 * stops it otherwise.
 */
using Assets.Nimbatus.Scripts.Characters.Enemies.Weapons;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects
{
    public class WeaponTower : MonoBehaviour
    {
        public EnemyWeapon Weapon;

        public int Range;

        public void Update()
        {
            if (Vector2.Distance(RuntimeGlobals.NimbatusPlayer.transform.position, transform.position) < Range)
            {
                Weapon.IsShooting = true;
            }
            else
            {
                Weapon.IsShooting = false;
            }
        }
    }
}
