/*
 * Runs the core of a player drone: it holds the drone's brain, refills fuel and energy each frame,
 * reacts to the main and secondary keys, and ends the game when the core breaks. The brain is set
 * through DroneBrain, either by Load from the id written after the base save data or, if none was
 * set, by Start from the item cache. Breaking the core damages everything within 30 units, removes
 * terrain there and schedules GameOver by name; Explode reaches the same break by dealing 1000
 * damage. Loaded parts go into a static list, keyed by LoadedDronePartId, that each Awake and Load
 * replaces.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Common.Console;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains;
using Assets.Nimbatus.Scripts.World.Missions;
using Assets.Nimbatus.Scripts.World.Terrain.Common;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts
{
	public class RootDronePart : BindableDronePart
	{
		// Additional GFX
		public string SelfDestructSound;

		public ParticleSystem SelfDestructParticles;

		// Static members
		private static List<DronePart> _loadedDroneParts;

		// Local members
		private float _maxFuelCapacity;
		private float _maxEnergyCapacity;
		private DroneBrain _droneBrain;

		public DroneBrain DroneBrain
		{
			get { return _droneBrain; }
			set
			{
				// A different brain destroys the current brain's GameObject first. Then a copy of
				// the given brain is instantiated as a child at the core's position with identity
				// local rotation, and its SkillName becomes MainKeyName.
				if (value != _droneBrain)
				{
					if (_droneBrain != null)
					{
						Destroy(_droneBrain.gameObject);
					}

					if (value != null)
					{
						_droneBrain = Instantiate(value);
						_droneBrain.transform.parent = transform;
						_droneBrain.transform.position = transform.position;
						_droneBrain.transform.localRotation = Quaternion.identity;
						MainKeyName = _droneBrain.SkillName;
					}
				}
			}
		}

		public override void Awake()
		{
			base.Awake();
			IsDraggable = false;
			Unlocked = true;

			// Health
			HealthPool.MaxHealth = 1000;
			HealthPool.Heal(HealthPool.MaxHealth);

			if (Joint != null)
			{
				// An infinite break force means force alone can never break the core's joint.
				Joint.breakForce = Mathf.Infinity;
			}

			// Replacing the shared list here drops parts registered by any earlier root.
			_loadedDroneParts = new List<DronePart>();
		}

		public override void Start()
		{
			base.Start();

			if (DroneBrain == null)
			{
				// Only when nothing has assigned a brain yet, one of the cached DroneBrain items
				// is chosen through RandomItem and cloned by the setter.
				var droneBrains = ItemManager.ItemCache.OfType<DroneBrain>().ToList();
				DroneBrain = droneBrains.RandomItem<DroneBrain, DroneBrain>();
			}

			if (RunningModeSpecifics.Has(ERunningModeSpecific.FreeDroneBrainRotation) == false)
			{
				// Unless the running mode allows free rotation, the core is turned 90 degrees
				// about the z axis.
				transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
			}

			DeveloperConsole.RegisterCommand("Repair Drone", RepairDrone);
		}

		public void RepairDrone(string[] args)
		{
			DronePartManager.RepairDrone(DronePartManager.ActiveRootDronePart);
		}

		protected override void DronePartBreak()
		{
			base.DronePartBreak();

			Vector3 position = transform.position;
			// Zeroing z centres the damage and terrain sphere on the z = 0 plane.
			position.z = 0;

			var colliders = new List<Collider>();
			colliders.AddRange(Physics.OverlapSphere(position, 30.0f));

			foreach (var col in colliders)
			{
				if (col != null)
				{
					// Each collider within 30 units gets 500 TakeDamage; objects with no such
					// method ignore it because of DontRequireReceiver.
					col.gameObject.SendMessage("TakeDamage", 500.0f,
											   SendMessageOptions.DontRequireReceiver);
				}
			}

			if (SelfDestructParticles != null)
			{
				var particleSystem =
					Instantiate(SelfDestructParticles, transform.position, transform.rotation);
				particleSystem.Play(true);

				AudioController.Play(SelfDestructSound, particleSystem.transform);
				// The effect object lives exactly as long as the particle system's duration.
				Destroy(particleSystem.gameObject, particleSystem.duration);
			}

			// Remove terrain
			TerrainModificationHelper.LerpRemoveTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain,
															  position, 30, 0.0f);

			// Invoke looks GameOver up by its name, so renaming the method breaks this call.
			Invoke("GameOver", 2.0f);
		}

		public void GameOver()
		{
			// The self-destruction and the broken core both call this; the game ends once.
			if (RuntimeGlobals.IsGameOver)
			{
				return;
			}

			if (PlanetaryMissionManager.CurrentMission != null &&
				RunningModeSpecifics.Has(ERunningModeSpecific.PlanetaryMissions))
			{
				PlanetaryMissionManager.CurrentMission.Finish(false);
			}

			RuntimeGlobals.IsGameOver = true;
		}

		public override void Update()
		{
			base.Update();

			// Everything below runs only while the core is intact and the player can control the
			// drone.
			if (IsBroken == false && CanControlDrone)
			{
				// The level statistics count how long the drone has flown.
				if (!RuntimeGlobals.IsGameOver)
				{
					StatisticManager.SetValue(EStatisticValue.TimeSurvived, Time.timeSinceLevelLoad, EStatisticValueGroup.Player, false, EStatisticUnitType.Time);
				}

				// The capacities are read once, on the first such frame. If the fuel capacity is
				// still 0 then, both are read again next frame.
				if (_maxFuelCapacity <= 0.0f)
				{
					_maxFuelCapacity = FuelManager.GetMaxCapacity();
					_maxEnergyCapacity = EnergyManager.GetMaxCapacity();
				}

				// Auto refuel
				if (RuntimeGlobals.RunningMode == ERunningMode.DroneRace)
				{
					// Races refill 5% of capacity per second: with a capacity of 200 and a 0.02 s
					// frame, 200 * 0.05 * 0.02 = 0.2 is added. Other modes add a tenth of that.
					FuelManager.AddFuel(_maxFuelCapacity * 0.05f * Time.deltaTime);
					EnergyManager.AddEnergy(_maxEnergyCapacity * 0.05f * Time.deltaTime);
				}
				else
				{
					FuelManager.AddFuel(_maxFuelCapacity * 0.005f * Time.deltaTime);
					EnergyManager.AddEnergy(_maxEnergyCapacity * 0.005f * Time.deltaTime);
				}

				if (RuntimeGlobals.IsGamePaused == false && Activated)
				{
					if (IsSecondaryKeyPressed())
					{
						Explode();
					}

					if (IsMainKeyPressed())
					{
						DroneBrain.UseSkill();
					}

					// A core with no attached parts left destroys itself.
					if (Children.Count == 0)
					{
						Explode();
					}
				}
			}
		}

		public override void OnDisable()
		{
			base.OnDisable();

			if (DroneBrain != null)
			{
				DroneBrain.CleanUp();
			}
		}

		private void Explode()
		{
			HealthPool.TakeDamage(1000);

			// Ends the game sooner than a break alone, which waits 2 seconds; GameOver's guard
			// stops the second call.
			Invoke("GameOver", 0.5f);
		}

		public override string GetDetailedTooltip()
		{
			// Needs a brain, which Start assigns if none was loaded.
			return DroneBrain.GetTooltip();
		}

		public void AddLoadedDronePart(DronePart part)
		{
			// Null parts and parts whose id is already in the list are ignored, so each id appears
			// at most once.
			if (part != null && _loadedDroneParts.All(dp => dp.LoadedDronePartId != part.LoadedDronePartId))
			{
				_loadedDroneParts.Add(part);
			}
		}

		public DronePart GetLoadedDronePart(string loadedDroneId)
		{
			// Returns null when no registered part has that id.
			return _loadedDroneParts.FirstOrDefault(dp => dp.LoadedDronePartId == loadedDroneId);
		}

		public override void Save(BinaryWriter writer)
		{
			base.Save(writer);
			// Load reads the brain right after the base data, so this order must match Load. A
			// drone without a brain yet writes an empty id, which Load passes over.
			if (DroneBrain != null)
			{
				DroneBrain.Save(writer);
			}
			else
			{
				writer.Write(string.Empty);
			}
		}

		public override void Load(BinaryReader reader)
		{
			// A drone loaded into this root again registers its parts anew.
			_loadedDroneParts = new List<DronePart>();
			base.Load(reader);

			string id = reader.ReadString();
			var droneBrain =
				ItemManager.ItemCache.OfType<DroneBrain>().FirstOrDefault(b => b.UniqueId == id);
			if (droneBrain != null)
			{
				droneBrain.Load(reader);
				DroneBrain = droneBrain;
			}
		}
	}
}
