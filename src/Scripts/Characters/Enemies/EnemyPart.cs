/*
 * Builds one modular piece of an enemy. Awake gathers its health pool, effect receiver and
 * optional trail. InitializePart then places the part on a grid relative to its parent, sets its
 * health from the enemy's level and arms its weapon slots. Parts join through matching attach
 * points: CanDock checks for a facing pair, and CalculatePartDockPosition moves the part so the
 * pair meet. Poison drains health every frame, and when the health pool reports death the part
 * explodes and unregisters from its enemy.
 */
using Assets.Nimbatus.Scripts.Characters.Enemies.Weapons;
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies
{
	[RequireComponent(typeof(HealthPool))]
	public class EnemyPart : MonoBehaviour
	{
		public Transform[] WeaponSlots;
		public EnemyPartAttachPoint[] AttachPoints;
		public ParticleSystem ExplosionEffect;
		public string ExplosionSound;
		public EnemyPartType PartType;
		public World.Terrain.NimbatusTerrainClimateZoneType ClimateZone;
		public EFactionType Faction;
		public Color ColorModifier;

		internal CombatEffectReceiver EffectReceiver;
		internal HealthPool HealthPool;
		internal Enemy Enemy;
		internal int Number;
		/// <summary>
		/// Grid coordinate relative to the root part, one unit per docking step; the root part sits
		/// at (0,0).
		/// </summary>
		internal Vector2 PartPosition;
		internal EnemyPart ParentPart;
		internal tk2dSprite Sprite;
		internal TrailRenderer TrailRenderer;

		public void Awake()
		{
			HealthPool = GetComponent<HealthPool>();
			// Weapons armed in InitializePart reuse this receiver, so an EMP or Freeze on the part
			// also stops its weapons.
			EffectReceiver = NGUITools.AddMissingComponent<CombatEffectReceiver>(this.gameObject);
			EffectReceiver.IsActivated = true;
			TrailRenderer = GetComponent<TrailRenderer>();
		}

		public void InitializePart(Enemy enemy, EnemyPart parent, AttachPointDirection direction)
		{
			Enemy = enemy;
			ParentPart = parent;
			if (ParentPart != null)
			{
				// Offsets the parent's position by one unit toward the attach direction, so a part
				// docked to the right of the root gets (1,0).
				PartPosition = parent.GetPartPosition(direction);
			}
			else
			{
				PartPosition = new Vector2(0, 0);
			}
			if (TrailRenderer != null)
			{
				TrailRenderer.material.color = this.ColorModifier;
				TrailRenderer.startWidth = this.Enemy.transform.lossyScale.x;
			}

			HealthPool.MaxHealth = 15f;
			// MaxHealth is set first so the base of 15 is already in place when
			// InitializeFromDifficulty runs with the enemy's level.
			HealthPool.InitializeFromDifficulty(this.Enemy.Level, 0.5f);

			foreach (var weaponSlot in WeaponSlots)
			{
				// WeaponCount lives on the enemy, so the cap covers all of its parts and earlier
				// parts fill their slots first. With MaxWeapons 3 and two parts of two slots each,
				// the second part gets one weapon, provided every generation succeeds.
				if (this.Enemy.WeaponCount < this.Enemy.MaxWeapons)
				{
					var weapon = ItemManager.GenerateRandomEnemyWeapon(this.Enemy.EnemySeed, this.Enemy.Level, false);
					if (weaponSlot != null && weapon != null)
					{
						weapon.transform.parent = weaponSlot.transform.parent;
						weapon.transform.position = weaponSlot.transform.position;
						weapon.transform.rotation = weaponSlot.transform.rotation;
						var flockingBehaviour = Enemy.GetComponent<Behaviours.FlockingBehaviour>();
						if (flockingBehaviour != null)
						{
							// With a FlockingBehaviour the range becomes MinDistance plus 5, so
							// MinDistance 10 gives 15, and the shooting module's range is synced
							// to it.
							weapon.AttackRange = flockingBehaviour.MinDistance + 5;
							weapon.ShootingModule.Range = weapon.AttackRange;
						}
						weapon.EffectReceiver = EffectReceiver;
						weapon.ShootingCheck = ShootingCheck;
						enemy.WeaponCount++;
					}
				}
			}
		}

		public void OnEnable()
		{
			HealthPool.HasDied += HealthPool_HasDied;
		}

		public void OnDisable()
		{
			HealthPool.HasDied -= HealthPool_HasDied;
		}

		private bool ShootingCheck(EnemyWeapon weapon)
		{
			if (Enemy != null)
			{
				// Fires only while the enemy is in pursuit and the player is closer to this part
				// than the weapon's range; the Vector2 distance ignores z.
				return Enemy.InPursuit && Vector2.Distance(RuntimeGlobals.NimbatusPlayer.transform.position, this.transform.position) < weapon.AttackRange;
			}
			return false;
		}

		public Vector2 GetPartPosition(AttachPointDirection direction)
		{
			switch (direction)
			{
				case AttachPointDirection.Up:
					return PartPosition + new Vector2(0, 1);
				case AttachPointDirection.Down:
					return PartPosition + new Vector2(0, -1);
				case AttachPointDirection.Left:
					return PartPosition + new Vector2(-1, 0);
				case AttachPointDirection.Right:
					return PartPosition + new Vector2(1, 0);
			}
			return new Vector2(0, 0);
		}

		public bool CanDock(EnemyPartAttachPoint otherAttachPoint)
		{
			var direction = otherAttachPoint.GetOppositeDirection();

			return this.AttachPoints.Any(ap => ap.Direction == direction);
		}

		public void CalculatePartDockPosition(EnemyPartAttachPoint otherAttachPoint)
		{
			var direction = otherAttachPoint.GetOppositeDirection();
			// First throws if no attach point faces the right way, so check CanDock beforehand.
			var attachPoint = this.AttachPoints.First(ap => ap.Direction == direction);
			attachPoint.IsUsed = true;
			otherAttachPoint.IsUsed = true;
			// Shifts the part by the gap between its own attach point and the other one: a part at
			// (0,0) with its point at (0,1) and the other point at (5,5) lands at (5,4).
			transform.position = otherAttachPoint.transform.position - (attachPoint.transform.position - transform.position);
			transform.position = new Vector3(transform.position.x, transform.position.y, otherAttachPoint.transform.position.z + 0.01f);
		}

		public virtual void Update()
		{
			if (Enemy != null)
			{
				if (EffectReceiver.IsActive(ECombatEffect.Poison))
				{
					// Poison deals 20 health per second, spread across frames by deltaTime; it is
					// skipped until InitializePart has set Enemy.
					HealthPool.TakeDamage(20f * Time.deltaTime);
				}
			}
		}

		public void Die()
		{
			if (ExplosionEffect != null)
			{
				var visual = Instantiate(ExplosionEffect, this.transform.position, this.transform.rotation);
				visual.Play(true);
				AudioController.Play(this.ExplosionSound, visual.transform);
				Destroy(visual.gameObject, visual.duration);
			}

			this.Enemy.UnregisterPart(this);
		}

		private void HealthPool_HasDied(object sender, EventArgs e)
		{
			Die();
		}
	}

	public class EnemyPartAttachPoint : MonoBehaviour
	{
		public AttachPointDirection Direction;
		public bool IsUsed;

		public AttachPointDirection GetOppositeDirection()
		{
			switch (this.Direction)
			{
				case AttachPointDirection.Up:
					return AttachPointDirection.Down;
				case AttachPointDirection.Down:
					return AttachPointDirection.Up;
				case AttachPointDirection.Left:
					return AttachPointDirection.Right;
				case AttachPointDirection.Right:
					return AttachPointDirection.Left;
			}
			return AttachPointDirection.Up;
		}
	}
}
