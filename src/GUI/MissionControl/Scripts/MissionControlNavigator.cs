using Assets.Nimbatus.GUI.Common.Scripts;

namespace Assets.Nimbatus.GUI.MissionControl.Scripts
{
    /// <summary>
    /// The mission control pages.
    /// </summary>
    public class MissionControlNavigator : PageNavigator<MissionControlNavigator, EMissionControlPage>
    {
        public TweenPosition[] MainPageObjects;
        public TweenPosition[] TravelPageObjects;
        public TweenPosition[] TravelEventPageObjects;
        public TweenPosition[] TravelEventOutcomePageObjects;
        public TweenPosition[] DroneSelectionPageObjects;
        public TweenPosition[] GameOverPageObjects;

        protected override TweenPosition[] GetPageObjects(EMissionControlPage page)
        {
            switch (page)
            {
                case EMissionControlPage.Main:
                    return MainPageObjects;
                case EMissionControlPage.Travel:
                    return TravelPageObjects;
                case EMissionControlPage.TravelEvent:
                    return TravelEventPageObjects;
                case EMissionControlPage.TravelEventOutcome:
                    return TravelEventOutcomePageObjects;
                case EMissionControlPage.DroneSelection:
                    return DroneSelectionPageObjects;
                case EMissionControlPage.GameOver:
                    return GameOverPageObjects;
                default:
                    return null;
            }
        }
    }
}
