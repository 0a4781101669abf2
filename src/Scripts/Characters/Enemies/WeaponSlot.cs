/*
 * Arms a mount point. GenerateWeapon keeps an already assigned weapon or generates one from the
 * seed and difficulty. It then sets the weapon's damage multiplier, moves it onto the slot and
 * sets whether it turns toward the player.
 */
using Assets.Nimbatus.Scripts.Characters.Enemies.Weapons;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies
{
	public class WeaponSlot : MonoBehaviour
	{
		public bool RotateToPlayer;
		public bool BossWeapon;
		public EnemyWeapon Weapon;

		public EnemyWeapon GenerateWeapon(int seed, World.DifficultyLevel level)
		{
			if (Weapon == null)
			{
				Weapon = ItemManager.GenerateRandomEnemyWeapon(seed, level, this.BossWeapon);
			}

			if (Weapon != null)
			{
				Weapon.DamageModifier = GetDamageModifier(level);
				Weapon.transform.parent = this.transform.parent;
				Weapon.transform.position = this.transform.position;
				Weapon.transform.rotation = this.transform.rotation;
				Weapon.ShootingModule.FixedRotation = !RotateToPlayer;
			}
			return Weapon;
		}

		private int GetDamageModifier(World.DifficultyLevel level)
		{
			// Boss slots get 3 more than regular slots at each level: High gives 7 for a boss
			// weapon and 4 otherwise, and any other level falls back to 2.
			switch (level)
			{
				case World.DifficultyLevel.Low:
					return this.BossWeapon ? 5 : 2;
				case World.DifficultyLevel.Medium:
					return this.BossWeapon ? 6 : 3;
				case World.DifficultyLevel.High:
					return this.BossWeapon ? 7 : 4;
				case World.DifficultyLevel.Maximum:
					return this.BossWeapon ? 8 : 5;
			}
			return 2;
		}
	}
}
