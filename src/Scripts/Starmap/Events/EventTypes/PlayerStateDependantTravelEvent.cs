/*
 * Travel event gated on how long a player state has lasted: 100 once the duration reaches
 * MinStateDuration, otherwise 0.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events.EventTypes
{
	using System.Collections.Generic;
	using DecisionTypes;
	using Persistence;
	using Persistence.Player;

	public class PlayerStateDependantTravelEvent : StarmapTravelEvent
	{
		public EPlayerState State;
		public int MinStateDuration;
		public EventDecision[] Decisions;

		public override int GetProbability()
		{
			var duration = SaveGameManager.GetCurrentStateDuration(State);

			// The check is inclusive: with MinStateDuration 3, a duration of 3 gives 100 and 2
			// gives 0.
			if (duration >= MinStateDuration)
				return 100;

			return 0;
		}

		public override IEnumerable<EventDecision> GetEventDecisions()
		{
			return Decisions;
		}
	}
}
