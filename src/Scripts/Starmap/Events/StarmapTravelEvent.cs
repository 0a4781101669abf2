/*
 * Base for events met while travelling the starmap. It holds the shared title, text and image, and
 * each subclass supplies its probability and decisions.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events
{
	using System.Collections.Generic;
	using DecisionTypes;
	using GUI.Common.Scripts;
	using UnityEngine;

	public abstract class StarmapTravelEvent : MonoBehaviour
	{
		public string EventTitle;

		[Multiline(10)]
		public string EventText;

		public UISprite EventImage;

		public abstract int GetProbability();

		public abstract IEnumerable<EventDecision> GetEventDecisions();
	}
}
