/*
 * Shows one numbered choice of a starmap event and acts on it when clicked. Update rewrites both
 * labels from Decision each frame. OnClick checks credits, records the decision in
 * StarmapTravelManager, and then does one of two things: it opens drone selection for a decision
 * with a custom scene, or it resolves the outcome at once.
 */
namespace Assets.Nimbatus.GUI.MissionControl.Scripts
{
    using Assets.Nimbatus.GUI.Common.Scripts;
    using Assets.Nimbatus.Scripts.Persistence;
    using Assets.Nimbatus.Scripts.Starmap;
    using Assets.Nimbatus.Scripts.Starmap.Events;
    using Assets.Nimbatus.Scripts.Starmap.Events.DecisionTypes;
    using UnityEngine;

    public class SelectEventDecision : MonoBehaviour
    {

        #region Fields

        public int Number;

        public EventDecision Decision;

        public UILabel DescriptionLabel;

        public UILabel AdditionalLabel;

        #endregion

        #region UnityMethods

        public void Update()
        {
            if (this.Decision !=  null)
            {
                // Number 2 gives a grey "2.) " followed by the decision text in white.
                this.DescriptionLabel.text = LabelHelper.Grey + this.Number +  ".) " + LabelHelper.White + this.Decision.GetDecisionText();
                this.AdditionalLabel.text = this.Decision.GetAdditionalText();
            }
            
        }

        public void OnClick()
        {
            if (this.Decision != null)
            {
                // A requirement of zero or less never blocks, even when the currency check fails.
                if (!SaveGameManager.HasEnoughCurrency(this.Decision.MinRequiredCredits) && this.Decision.MinRequiredCredits > 0)
                {
                    return;
                }
                // Set on both paths, including the custom-scene path that returns early.
                StarmapTravelManager.CurrentEventDecision = this.Decision;

                if (this.Decision.HasCustomScene)
                {
                    MissionControlNavigator.Instance.NavigateTowards(EMissionControlPage.DroneSelection);
                    return;
                }

                EventOutcome outcome = this.Decision.GetOutcome();
                StarmapTravelManager.Instance.SelectOutcome(outcome);
            }
        }

        #endregion
    }
}
