/*
 * Outcome effect that grants a random credit amount and stores it, so GetDescription reports the
 * amount only after Apply.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events.OutcomeEffects
{
	using GUI.Common.Scripts;
	using Persistence;
	using UnityEngine;

	public class RandomCurrencyOutcomeEffect : OutcomeEffect
	{
		public int MinAmount;
		public int MaxAmount;

		private int _amount;

		public override void Apply()
		{
			// The int overload excludes MaxAmount: bounds 10 and 20 give 10 to 19, and equal
			// bounds give MinAmount.
			_amount = Random.Range(MinAmount, MaxAmount);
			SaveGameManager.AddCurrency(_amount);
		}

		public override string GetDescription()
		{
			var color = _amount > 0 ? LabelHelper.Green + "+" : LabelHelper.Red;
			return color + _amount + " Credits";
		}
	}
}
