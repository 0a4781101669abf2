/*
 * On click, sends the starmap traveller to the current event decision's positive outcome if the
 * event succeeded, otherwise to its negative outcome.
 */
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Events;
using UnityEngine;

namespace Assets.Nimbatus.GUI.TravelEvent.Scripts
{
    public class ContinueTravel : MonoBehaviour
    {
        public void OnClick()
        {
            // Both outcomes are read from the decision first, so a decision must be set whenever
            // this button can be clicked.
            var targetPositive =
                StarmapTravelManager.CurrentEventDecision.PositiveOutcome;
            var targetNegative =
                StarmapTravelManager.CurrentEventDecision.NegativeOutcome;

            if (StarmapTravelManager.WasCurrentEventSuccessful)
            {
                StarmapTravelManager.Instance.TravelToEventOutcome(targetPositive);
            }
            else
            {
                StarmapTravelManager.Instance.TravelToEventOutcome(targetNegative);
            }
        }
    }
}
