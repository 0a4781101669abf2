/*
 * Travel event with a probability of 100 while the player's currency is negative, and 0 otherwise.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events.EventTypes
{
	using System.Collections.Generic;
	using DecisionTypes;
	using Persistence;
	using Persistence.Player;

	public class OutOfCreditsEvent : StarmapTravelEvent
	{
		public EPlayerState RequiredState;
		public EventDecision[] Decisions;


		public override int GetProbability()
		{
			// When RequiredState is set, the result is 0 unless that state has a positive current
			// duration, whatever the currency.
			if (RequiredState != EPlayerState.None && SaveGameManager.GetCurrentStateDuration(RequiredState) <= 0)
				return 0;

			if (SaveGameManager.Currency < 0)
				return 100;

			return 0;
		}

		public override IEnumerable<EventDecision> GetEventDecisions()
		{
			return Decisions;
		}
	}
}
