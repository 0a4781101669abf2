/*
 * Outcome effect that changes a faction's reputation through FactionManager. It counts as
 * applicable only if the clamped change was non-zero.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events.OutcomeEffects
{
	using Nimbatus.Scripts.Persistence;
	using GUI.Common.Scripts;
	using Starmap.Factions;
	using UnityEngine;

	public class ReputationOutcomeEffect : OutcomeEffect
	{
		public EFactionType Faction;
		public float Reputation;

		private float _addedReputation;

		public override void Apply()
		{
			// Stores the size of the actual change, e.g. 0 when a faction already at 1000 gains
			// 50.
			_addedReputation = Mathf.Abs(FactionManager.Instance.AddReputation(Faction, Reputation));
		}

		public override string GetDescription()
		{
			// Shows the configured Reputation, not the clamped change, and falls back to the enum
			// name when no Faction data exists.
			var color = Reputation > 0 ? LabelHelper.Orange + "+ " : LabelHelper.Red;
			var faction = FactionManager.Instance.GetFactionInfo(Faction);
			return color + Reputation + " " + (faction != null ? faction.Name : Faction.ToString()) + " Reputation";
		}

		public override bool IsApplicable()
		{
			return _addedReputation > 0;
		}
	}
}
