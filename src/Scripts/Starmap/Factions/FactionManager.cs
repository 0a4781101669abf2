/*
 * Keeps each faction's reputation in a dictionary that the SaveableMonobehaviour base saves to and
 * loads from a binary file. PreLoad loads Faction components from resources and gives each faction
 * type a starting reputation of 0. AddReputation clamps changes to 0..MaxReputation and reports
 * how much actually changed.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Factions
{
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using Nimbatus.Scripts.Common.Console;
	using Persistence;
	using UnityEngine;

	public class FactionManager : SaveableMonobehaviour<FactionManager>
	{
		internal override string Filename
		{
			get { return "Factions.nimbatusData"; }
		}

		internal const float MaxReputation = 1000;

		protected Dictionary<EFactionType, float> ReputationDictionary = new Dictionary<EFactionType, float>();

		protected List<Faction> Factions = new List<Faction>();

		protected override void PreLoad()
		{
			Factions = Resources.LoadAll("StarMap", typeof(Faction)).OfType<Faction>().ToList();

			foreach (var faction in Factions)
			{
				if (!ReputationDictionary.ContainsKey(faction.FactionType))
				{
					ReputationDictionary.Add(faction.FactionType, 0f);
				}
			}

			DeveloperConsole.RegisterCommand("AddReputation", AddReputation);
		}

		/// <summary>
		/// Console command that raises Police reputation; the clamp leaves it at MaxReputation
		/// whatever it was before.
		/// </summary>
		private void AddReputation(string[] arguments)
		{
			AddReputation(EFactionType.Police, MaxReputation);
		}

		internal IEnumerable<Faction> GetAllFactions()
		{
			// Returns a copy, so callers cannot alter the internal list.
			return Factions.ToList();
		}

		protected override void LoadFromFile(BinaryReader reader)
		{
			// The file's entries replace the defaults that PreLoad added; factions missing from the
			// file keep them.
			var count = reader.ReadInt32();

			for (var i = 0; i < count; i++)
			{
				var key = (EFactionType)reader.ReadInt32();

				var value = reader.ReadSingle();

				ReputationDictionary[key] = value;
			}
		}

		protected override void SaveToFile(BinaryWriter writer)
		{
			// Writes the layout LoadFromFile reads: an int count, then an int faction key and a
			// float value per entry.
			writer.Write(ReputationDictionary.Count);

			foreach (var keyValuePair in ReputationDictionary)
			{
				writer.Write((int)keyValuePair.Key);

				writer.Write(keyValuePair.Value);
			}
		}

		/// <returns>changedValue</returns>
		public float AddReputation(EFactionType key, float value)
		{
			// Factions without an entry are ignored and report 0. Otherwise the result is clamped:
			// 950 plus 100 stores 1000 and returns 50, and 20 minus 50 stores 0 and returns -20.
			if (ReputationDictionary.ContainsKey(key))
			{
				var oldValue = ReputationDictionary[key];

				ReputationDictionary[key] = Mathf.Max(0, Mathf.Min(oldValue + value, MaxReputation));

				return (ReputationDictionary[key] - oldValue);
			}

			return 0f;
		}

		public float GetReputation(EFactionType key)
		{
			if (ReputationDictionary.ContainsKey(key))
			{
				return ReputationDictionary[key];
			}

			return 0f;
		}

		public Faction GetFactionInfo(EFactionType key)
		{
			// Null when no loaded Faction has this type.
			return Factions.FirstOrDefault(f => f.FactionType == key);
		}
	}
}
