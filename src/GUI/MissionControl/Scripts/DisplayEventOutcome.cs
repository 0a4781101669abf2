using System.Linq;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Starmap;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MissionControl.Scripts
{
    /// <summary>
    /// Shows the outcome of the current travel event with its applicable effects.
    /// </summary>
    public class DisplayEventOutcome : MonoBehaviour
    {
        public UILabel TitleLabel;
        public UILabel DescriptionLabel;
        public UILabel EffectsLabel;

        public void Update()
        {
            var outcome = StarmapTravelManager.CurrentEventOutcome;
            if (outcome == null)
            {
                return;
            }

            TitleLabel.text = outcome.Title;
            DescriptionLabel.text = outcome.Description;
            EffectsLabel.text = string.Join(LabelHelper.NewLine, outcome.Effects.Where(e => e.IsApplicable()).Select(e => e.GetDescription()).ToArray());
        }
    }
}
