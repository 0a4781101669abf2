using System.Linq;
using Assets.Nimbatus.Scripts.Starmap;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MissionControl.Scripts
{
    /// <summary>
    /// Shows the current travel event: its title, its text and a numbered row for each decision.
    /// </summary>
    public class DisplayTravelEvent : MonoBehaviour
    {
        public UILabel TitleLabel;
        public UILabel TextLabel;
        public SelectEventDecision[] DecisionRows;

        public void Update()
        {
            var travelEvent = StarmapTravelManager.CurrentEvent;
            if (travelEvent == null)
            {
                return;
            }

            TitleLabel.text = travelEvent.EventTitle;
            TextLabel.text = travelEvent.EventText;

            var decisions = travelEvent.GetEventDecisions().ToList();
            for (var i = 0; i < DecisionRows.Length; i++)
            {
                DecisionRows[i].Number = i + 1;
                DecisionRows[i].Decision = i < decisions.Count ? decisions[i] : null;
                DecisionRows[i].gameObject.SetActive(i < decisions.Count);
            }
        }
    }
}
