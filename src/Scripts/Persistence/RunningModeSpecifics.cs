/*
 * Maps each running mode to a fixed set of feature flags and to a set of allowed world event
 * types, then answers queries against whichever mode is current. A static constructor fills both
 * tables once, through two helpers that create a mode's set on its first entry and add to it after
 * that. The Has and Can queries read RuntimeGlobals.RunningMode on every call, so their answers
 * follow mode changes with no rebuild. A mode with no entry in a table gets false for every query
 * against that table.
 */
using System.Collections.Generic;
using Assets.Nimbatus.Scripts.World.Events;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Persistence {
	public static class RunningModeSpecifics {

		/// <summary>
		/// Feature flags per mode. Only the static constructor writes to it, through AddSpecific,
		/// and the sets make a repeated flag harmless.
		/// </summary>
		private static readonly Dictionary<ERunningMode, HashSet<ERunningModeSpecific>> Specifics = new Dictionary<ERunningMode, HashSet<ERunningModeSpecific>>();
		/// <summary>
		/// World event types per mode. Only Normal and MeteorSimulation get entries, so every other
		/// mode has no key here and gets false from Has(WorldEventType).
		/// </summary>
		private static readonly Dictionary<ERunningMode, HashSet<WorldEventType>> Events = new Dictionary<ERunningMode, HashSet<WorldEventType>>();

		/// <summary>
		/// Runs once, before any member of the class is first used, so both tables are complete
		/// before any query. TestFlight and MeteorSimulation get DownwardsGravity where Normal gets
		/// PlanetaryGravity.
		/// </summary>
		static RunningModeSpecifics() {
			// Normal Mode
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.ItemDrops);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.ControlDrone);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.GainExperience);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.GenerateLocations);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.GenerateTerrain);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.SpawnEnemies);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.RandomWorldEvents);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.DropTransmitter);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.PlanetaryGravity);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.RemoveDronePartIcons);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.PlanetaryMissions);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.FreeDroneBrainRotation);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.EnergyPickup);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.FuelPickup);
			AddSpecific(ERunningMode.Normal, ERunningModeSpecific.ColoredBackground);
			AddEvent(ERunningMode.Normal, WorldEventType.MeteorShower);
			AddEvent(ERunningMode.Normal, WorldEventType.Snow);

			// Test Flight
			AddSpecific(ERunningMode.TestFlight, ERunningModeSpecific.SpawnEnemies);
			AddSpecific(ERunningMode.TestFlight, ERunningModeSpecific.ControlDrone);
			AddSpecific(ERunningMode.TestFlight, ERunningModeSpecific.RemoveDronePartIcons);
			AddSpecific(ERunningMode.TestFlight, ERunningModeSpecific.DownwardsGravity);
			AddSpecific(ERunningMode.TestFlight, ERunningModeSpecific.FreeDroneBrainRotation);
			AddSpecific(ERunningMode.TestFlight, ERunningModeSpecific.EnergyPickup);
			AddSpecific(ERunningMode.TestFlight, ERunningModeSpecific.FuelPickup);

			// Ambush Event
			AddSpecific(ERunningMode.AmbushEvent, ERunningModeSpecific.SpawnEnemies);
			AddSpecific(ERunningMode.AmbushEvent, ERunningModeSpecific.ControlDrone);
			AddSpecific(ERunningMode.AmbushEvent, ERunningModeSpecific.RemoveDronePartIcons);
			AddSpecific(ERunningMode.AmbushEvent, ERunningModeSpecific.FreeDroneBrainRotation);
			AddSpecific(ERunningMode.AmbushEvent, ERunningModeSpecific.EnergyPickup);
			AddSpecific(ERunningMode.AmbushEvent, ERunningModeSpecific.FuelPickup);
			AddSpecific(ERunningMode.AmbushEvent, ERunningModeSpecific.ColoredBackground);
			AddSpecific(ERunningMode.AmbushEvent, ERunningModeSpecific.EventMissions);

			// Boss Fight
			AddSpecific(ERunningMode.BossFight, ERunningModeSpecific.SpawnEnemies);
			AddSpecific(ERunningMode.BossFight, ERunningModeSpecific.ControlDrone);
			AddSpecific(ERunningMode.BossFight, ERunningModeSpecific.RemoveDronePartIcons);
			AddSpecific(ERunningMode.BossFight, ERunningModeSpecific.FreeDroneBrainRotation);
			AddSpecific(ERunningMode.BossFight, ERunningModeSpecific.EnergyPickup);
			AddSpecific(ERunningMode.BossFight, ERunningModeSpecific.FuelPickup);
			AddSpecific(ERunningMode.BossFight, ERunningModeSpecific.ColoredBackground);
			AddSpecific(ERunningMode.BossFight, ERunningModeSpecific.EventMissions);

			// Race
			AddSpecific(ERunningMode.DroneRace, ERunningModeSpecific.ControlDrone);
			AddSpecific(ERunningMode.DroneRace, ERunningModeSpecific.RacePickups);
			AddSpecific(ERunningMode.DroneRace, ERunningModeSpecific.RemoveDronePartIcons);
			AddSpecific(ERunningMode.DroneRace, ERunningModeSpecific.RotateCameraToPlayer);

			// Meteor Simulation
			AddSpecific(ERunningMode.MeteorSimulation, ERunningModeSpecific.ControlDrone);
			AddSpecific(ERunningMode.MeteorSimulation, ERunningModeSpecific.LastingMeteorShowerEvent);
			AddSpecific(ERunningMode.MeteorSimulation, ERunningModeSpecific.RemoveDronePartIcons);
			AddSpecific(ERunningMode.MeteorSimulation, ERunningModeSpecific.DownwardsGravity);
			AddSpecific(ERunningMode.MeteorSimulation, ERunningModeSpecific.FreeDroneBrainRotation);
			// LastingMeteorShowerEvent and this event live in separate tables, so each lookup
			// needs its own entry.
			AddEvent(ERunningMode.MeteorSimulation, WorldEventType.MeteorShower);

			// Drone Customization
			AddSpecific(ERunningMode.DroneCustomization, ERunningModeSpecific.ScrollCamera);
			AddSpecific(ERunningMode.DroneCustomization, ERunningModeSpecific.FreeDroneBrainRotation);

			// Research Center
			AddSpecific(ERunningMode.ResearchCenter, ERunningModeSpecific.ScrollCamera);
		}

		/// <summary>
		/// The first call for a mode adds the key with a one-element set. Later calls add to that
		/// set, and adding a pair that is already there changes nothing.
		/// </summary>
		private static void AddSpecific(ERunningMode mode, ERunningModeSpecific specific) {
			if (Specifics.ContainsKey(mode)) {
				Specifics[mode].Add(specific);
			} else {
				Specifics.Add(mode, new HashSet<ERunningModeSpecific>() {specific});
			}
		}

		/// <summary>
		/// Same pattern as AddSpecific, but it writes to the event table.
		/// </summary>
		private static void AddEvent(ERunningMode mode, WorldEventType eventType) {
			if (Events.ContainsKey(mode)) {
				Events[mode].Add(eventType);
			} else {
				Events.Add(mode, new HashSet<WorldEventType>() { eventType });
			}
		}

		/// <summary>
		/// Looks up the mode that is current at call time. For example, Has(MeteorShower) is true
		/// in MeteorSimulation but false in TestFlight, which has no event entry.
		/// </summary>
		public static bool Has(WorldEventType specifc) {
			if (Events.ContainsKey(RuntimeGlobals.RunningMode)) {
				return Events[RuntimeGlobals.RunningMode].Contains(specifc);
			}
			return false;
		}


		/// <summary>
		/// Same lookup against the feature table. For example, in DroneCustomization
		/// Has(ScrollCamera) is true and Has(ControlDrone) is false, since ControlDrone was never
		/// added for that mode.
		/// </summary>
		public static bool Has(ERunningModeSpecific specifc) {
			if (Specifics.ContainsKey(RuntimeGlobals.RunningMode)) {
				return Specifics[RuntimeGlobals.RunningMode].Contains(specifc);
			}
			return false;
		}

		/// <summary>
		/// Returns exactly what Has returns for the same flag. There is no separate table for it.
		/// </summary>
		public static bool Can(ERunningModeSpecific specifc) {
			return Has(specifc);
		}

	}
}
