namespace Assets.Nimbatus.Scripts.Starmap.Events
{
	using System;
	using System.Collections.Generic;
	using Starmap.Events.OutcomeEffects;
	using System.Linq;
	using Persistence;
	using UnityEngine;

	/// <summary>
	/// An outcome's effects are the OutcomeEffect components on the same GameObject.
	/// </summary>
	[Serializable]
	public class EventOutcome : MonoBehaviour
	{
		public string Title;
		[Multiline(5)]
		public string Description;

		public	bool GameOver;

		internal List<OutcomeEffect> Effects
		{
			// Builds a new list on each access, so effects added later are picked up.
			get { return GetComponents<OutcomeEffect>().ToList(); }
		}

		/// <summary>
		/// Applies the effects and saves them, since the travel goes on to another scene.
		/// </summary>
		public	void ApplyOutcome()
		{
			foreach (var effect in Effects) effect.Apply();
			SaveGameManager.SaveGame();
		}
	}
}
