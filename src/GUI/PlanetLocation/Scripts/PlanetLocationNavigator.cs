using Assets.Nimbatus.GUI.Common.Scripts;

namespace Assets.Nimbatus.GUI.PlanetLocation.Scripts
{
    /// <summary>
    /// The planet location's pages.
    /// </summary>
    public class PlanetLocationNavigator : PageNavigator<PlanetLocationNavigator, EPlanetLocationPage>
    {
        public TweenPosition[] MainPageObjects;
        public TweenPosition[] DroneSelectionObjects;
        public TweenPosition[] DemoMainPageObjects;

        protected override TweenPosition[] GetPageObjects(EPlanetLocationPage page)
        {
            switch (page)
            {
                case EPlanetLocationPage.Main:
                    return MainPageObjects;
                case EPlanetLocationPage.DroneSelection:
                    return DroneSelectionObjects;
                case EPlanetLocationPage.DemoMain:
                    return DemoMainPageObjects;
                default:
                    return null;
            }
        }
    }
}
