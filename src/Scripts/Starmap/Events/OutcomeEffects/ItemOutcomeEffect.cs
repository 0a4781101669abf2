/*
 * Outcome effect that may unlock a drone item. IsApplicable reports whether the last Apply
 * unlocked one.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events.OutcomeEffects
{
	using Nimbatus.Scripts.Persistence;
	using Nimbatus.Scripts.WorldObjects.Items;
	using UnityEngine;

	public class ItemOutcomeEffect : OutcomeEffect
	{
		public int Chance;
		internal NimbatusItem UnlockedItem;

		public override void Apply()
		{
			UnlockedItem = null;
			// The roll is 0 to 99, so Chance 25 unlocks on 25 of 100 values and 0 never does.
			var rnd = Random.Range(0, 100);
			if (rnd < Chance)
				UnlockedItem = ItemManager.UnlockRandomDroneItem(100f, 50f, 0f, 0f);
		}

		public override string GetDescription()
		{
			return string.Empty;
		}

		public override bool IsApplicable()
		{
			return UnlockedItem != null;
		}
	}
}
