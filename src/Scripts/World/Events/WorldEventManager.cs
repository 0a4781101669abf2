/*
 * Loads every WorldEvent asset from the WorldEvents resources folder into a static cache keyed by
 * type. It starts events as copies of those assets and tracks the copies in a static running list.
 * On the first Update after loading ends, WakeUp does two things, each depending on the running
 * mode: it may start a coroutine that keeps starting random events allowed by mode and height, and
 * it may start a long meteor shower. Save writes the running list and Load replays it, so Load
 * needs the cache that Awake fills.
 */
namespace Assets.Nimbatus.Scripts.World.Events
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using Assets.Nimbatus.Scripts.Common.Console;
	using Assets.Nimbatus.Scripts.Common.Helpers;
	using Assets.Nimbatus.Scripts.Persistence;

	using UnityEngine;

	public class WorldEventManager : MonoBehaviour
	{
		/// <summary>
		/// Shared by all instances and rebuilt by each Awake; StartEvent returns null while this or
		/// RunningEvents is still null.
		/// </summary>
		internal static Dictionary<WorldEventType, WorldEvent> EventCache;
		/// <summary>
		/// Instantiated copies in start order, which is also the order Save writes them in.
		/// </summary>
		internal static List<WorldEvent> RunningEvents;

		private bool _hasStarted = false;

		public void Awake()
		{
			LoadWorldEvents();

			DeveloperConsole.RegisterCommand("StartEvent", this.StartEvent);
		}

		/// <summary>
		/// Expects a name and then a whole-number extra duration; for example, MeteorShower 60 adds
		/// 60 to the asset's duration. int.Parse throws on a non-number, and an unknown name does
		/// nothing.
		/// </summary>
		void StartEvent(string[] args)
		{
			if (args != null
				&& args.Length > 1)
			{
				int duration = int.Parse(args[1]);
				switch (args[0])
				{
					case "MeteorShower":
						StartEvent(WorldEventType.MeteorShower, 0, duration);
						break;
					case "HarvesterAttack":
						StartEvent(WorldEventType.HarvesterAttack, 0, duration);
						break;
				}
			}
		}

		public void Update()
		{
			// Waits for loading to end so that WakeUp sees the final running mode and player; the
			// flag limits it to one call.
			if(_hasStarted == false && !RuntimeGlobals.IsGameLoading)
			{
				this._hasStarted = true;
				WakeUp();
			}
		}

		public void WakeUp()
		{
			if (RunningModeSpecifics.Has(ERunningModeSpecific.RandomWorldEvents))
			{
				StartCoroutine(StartEvents());
			}
			if (RunningModeSpecifics.Has(ERunningModeSpecific.LastingMeteorShowerEvent))
			{
				// The 30000 is added to the asset's own duration, and the cast gives null when no
				// asset exists for the type.
				var meteorShowerEvent = StartEvent(WorldEventType.MeteorShower, 0, 30000) as MeteorShowerEvent;
				if (meteorShowerEvent != null)
					meteorShowerEvent.SpawnTime = 0.2f;
			}
		}

		public IEnumerator StartEvents()
		{
			while(true)
			{
				// Random.Range with int arguments excludes the upper bound, so the pause is 30 to
				// 89 whole seconds.
				yield return new WaitForSeconds(UnityEngine.Random.Range(30, 90));

				// Without a valid event, or an event to start, the next try waits.
				var validEvents = GetValidEvents();
				WorldEvent worldEvent = validEvents.Count > 0 ? StartEvent(validEvents.RandomItem<WorldEventType, WorldEventType>(), 0, 0) : null;
				if (worldEvent != null)
				{
					// Waits out the started event before the next pause, so this loop never has
					// two of its events running at once.
					yield return new WaitForSeconds(worldEvent.Duration);
				}
			}
		}

		private List<WorldEventType> GetValidEvents()
		{
			List<WorldEventType> result = new List<WorldEventType>();

			// Adds the world-iteration offset to the player's local position, and only its y is
			// used for the height filter.
			Vector3 worldPos = RuntimeGlobals.NimbatusPlayer.transform.position
			                  + new Vector3(RuntimeGlobals.LevelInformation.WorldIterationX*WorldController.IterationBorderX,
			                      RuntimeGlobals.LevelInformation.WorldIterationY*WorldController.IterationBorderY);

			foreach (var entry in EventCache)
			{
				// running mode filter
				if (RunningModeSpecifics.Has(entry.Key)== false)
					continue;

				// height filter
				WorldEvent worldEvent = entry.Value;
				// When both bounds are 0, the event is allowed at any height.
				if (worldEvent.MinimumWorldHeight != 0 || worldEvent.MaximumWorldHeight != 0)
				{
					// check height when non-zero
					// A maximum of 0 means no maximum.
					if (worldPos.y < worldEvent.MinimumWorldHeight
					    || worldEvent.MaximumWorldHeight != 0 && worldPos.y > worldEvent.MaximumWorldHeight)
						continue;
				}

				result.Add(entry.Key);
			}

			return result;
		}


		void LoadWorldEvents()
		{
			EventCache = new Dictionary<WorldEventType, WorldEvent>();
			RunningEvents = new List<WorldEvent>();

			var worldEvents = Resources.LoadAll("WorldEvents", typeof (WorldEvent)).OfType<WorldEvent>();
			foreach (WorldEvent worldEvent in worldEvents)
			{
				// Add throws on a second asset of the same Type, which ends the load.
				EventCache.Add(worldEvent.Type, worldEvent);
			}
		}

		public static WorldEvent GetWorldEvent(WorldEventType type)
		{
			// Returns the earliest started copy of that type, or null when none is running.
			return RunningEvents.FirstOrDefault(re => re.Type == type);
		}

		public static WorldEvent StartEvent(WorldEventType type, float timeToStart, float duration = 0)
		{
			if (RunningEvents != null
			    && EventCache != null
			    && EventCache.ContainsKey(type))
			{
				// Works on a copy so that the cached asset's Duration stays unchanged, because
				// Save subtracts that value.
				var worldEvent = Object.Instantiate(EventCache[type]);

				// An extra duration of 0 keeps the asset's length; for example, an asset of 20
				// plus 10 gives 30.
				worldEvent.Duration += duration;

				RunningEvents.Add(worldEvent);
				worldEvent.StartEvent(timeToStart);

				return worldEvent;
			}

			return null;
		}


		public static void RemoveEvent(WorldEvent worldEvent)
		{
			if (RunningEvents.Contains(worldEvent))
			{
				RunningEvents.Remove(worldEvent);
			}
		}

		public static void Save(System.IO.BinaryWriter writer)
		{
			// Written as an int count, then for each event an int type, a float time till start
			// and a float extra duration.
			writer.Write(RunningEvents.Count);
			foreach (WorldEvent runningEvent in RunningEvents)
			{
				writer.Write((int) runningEvent.Type);
				writer.Write(runningEvent.TimeTillStart);
				// The extra duration the event was started with comes back too.
				writer.Write(runningEvent.Duration - EventCache[runningEvent.Type].Duration);
			}
		}

		public static void Load(System.IO.BinaryReader reader)
		{
			try
			{
				int eventCount = reader.ReadInt32();
				for (int i = 0; i < eventCount; i++)
				{
					int type = reader.ReadInt32();
					float timeTillStart = reader.ReadSingle();
					float extraDuration = reader.ReadSingle();
					// Each saved event goes back through StartEvent, so types that have no cached
					// asset are skipped.
					StartEvent((WorldEventType)type, timeTillStart, extraDuration);
				}
			}
			catch (System.Exception e)
			{
				// A truncated stream stops the reading here, and events already read stay running.
				Debug.LogException(e);
			}
		}
	}
}
