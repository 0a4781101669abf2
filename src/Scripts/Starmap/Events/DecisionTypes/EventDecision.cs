/*
 * A choice offered inside a starmap travel event, holding its text, credit cost, success chance
 * and two outcomes. GetAdditionalText builds the coloured tags shown beside the choice, and
 * GetOutcome rolls against SuccessChance to pick an outcome. WaveAttackManager reads Faction from
 * the current decision when it spawns enemies.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events.DecisionTypes
{
	using System;
	using GUI.Common.Scripts;
	using Events;
	using Persistence;
	using Starmap.Factions;
	using UnityEngine;
	using World;
	using Random = UnityEngine.Random;

	public class EventDecision : MonoBehaviour
	{
		public string DecisionText;
		internal string AdditionalText;
		public int MinRequiredCredits = 0;

		public int SuccessChance;

		public EventOutcome PositiveOutcome;

		public EventOutcome NegativeOutcome;

		public	bool HasCustomScene;

		public string CustomSceneName;

		public EFactionType Faction;

		public	string GetDecisionText()
		{
			return DecisionText;
		}

		public	string GetAdditionalText()
		{
			var warning = string.Empty;

			// A cost of 0 adds no tag. A positive cost shows the red warning when the player
			// cannot pay it, and an orange cost tag otherwise.
			if (!SaveGameManager.HasEnoughCurrency(MinRequiredCredits) && MinRequiredCredits > 0)
			{
				warning = " " + LabelHelper.Red + "[Not enough Credits] ";
			}

			else if (MinRequiredCredits > 0)
			{
				warning = " " + LabelHelper.Orange + "[" + LabelHelper.Orange + MinRequiredCredits + " Credits] ";
			}

			var chance = string.Empty;

			if (SuccessChance > 0 && SuccessChance < 100)
			{
				chance = " " + LabelHelper.Orange + "[" + LabelHelper.Orange + SuccessChance + "% Chance] ";
			}

			// A custom scene replaces the chance tag with a combat tag showing a difficulty level.
			if (HasCustomScene)
			{
				var level = DifficultyLevelHelper.GetRandomDifficultyLevel(1);
				chance = " " + LabelHelper.Orange + "[Combat: " + LabelHelper.GetColorEncoding(level) + level + LabelHelper.Orange + "]";
			}

			return warning + chance;
		}

		public EventOutcome GetOutcome()
		{
			// Range(0, 100) yields 0 to 99, so SuccessChance 30 wins on 30 values. 0 always gives
			// NegativeOutcome and 100 always gives PositiveOutcome.
			var value = Random.Range(0, 100);

			if (value < SuccessChance)
				return PositiveOutcome;

			return NegativeOutcome;
		}
}
}
