/*
 * Outcome effect that adds State to the player, or removes it when Remove is set, with a matching
 * sentence as description.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events.OutcomeEffects
{
	using GUI.Common.Scripts;
	using Scripts.Common.Helpers;
	using Persistence;
	using Persistence.Player;

	public class PlayerStateOutcomeEffect : OutcomeEffect
	{
		public bool Remove;
		public EPlayerState State;

		public override void Apply()
		{
			if (Remove)
			{
				SaveGameManager.RemovePlayerState(State);
			}

			else
			{
				SaveGameManager.AddPlayerState(State);
			}
		}

		public override string GetDescription()
		{
			return "You are " + (Remove ? "no longer " : " ") + LabelHelper.Orange + State.GetEnumDescription();
		}
	}
}
