/*
 * Outcome effect that passes a fixed Amount to SaveGameManager.AddCurrency.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events.OutcomeEffects
{
	using GUI.Common.Scripts;
	using Persistence;

	public class CurrencyOutcomeEffect : OutcomeEffect
	{
		public int Amount;
		public override void Apply()
		{
			SaveGameManager.AddCurrency(Amount);
		}

		public override string GetDescription()
		{
			// Only positive amounts get green and a plus. 0 shows red, and negatives show their
			// own minus sign.
			var color = Amount > 0 ? LabelHelper.Green + "+" : LabelHelper.Red;
			return color + Amount + " Credits";
		}
	}
}
