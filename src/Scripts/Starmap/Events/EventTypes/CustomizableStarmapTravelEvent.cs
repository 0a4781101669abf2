/*
 * Travel event that returns its public Probability and Decisions fields unchanged, with no
 * conditions checked.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events.EventTypes
{
	using System.Collections.Generic;
	using DecisionTypes;
	using UnityEngine;

	public class CustomizableStarmapTravelEvent : StarmapTravelEvent
	{
		public int Probability;

		public EventDecision[] Decisions;

		public override int GetProbability()
		{
			return Probability;
		}

		public override IEnumerable<EventDecision> GetEventDecisions()
		{
			return Decisions;
		}
	}
}
