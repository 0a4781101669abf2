using Assets.Nimbatus.GUI.Common.Scripts;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    /// <summary>
    /// The main menu pages.
    /// </summary>
    public class MainMenuNavigator : PageNavigator<MainMenuNavigator, EMainMenuPage>
    {
        public TweenPosition[] MainPageObjects;
        public TweenPosition[] SpaceShipPageObjects;
        public TweenPosition[] OptionsPageObjects;
        public TweenPosition[] CreditsPageObjects;
        public TweenPosition[] PlayerSelectionPageObjects;
        public TweenPosition[] LoadGamePageObjects;
        public TweenPosition[] DroneSelectionPageObjects;
        public TweenPosition[] DemoMainPageObjects;
        public TweenPosition[] DemoMissionSelectionPageObjects;
        public TweenPosition[] AboutPageObjects;

        protected override TweenPosition[] GetPageObjects(EMainMenuPage page)
        {
            switch (page)
            {
                case EMainMenuPage.Main:
                    return MainPageObjects;
                case EMainMenuPage.SpaceShip:
                    return SpaceShipPageObjects;
                case EMainMenuPage.Options:
                    return OptionsPageObjects;
                case EMainMenuPage.Credits:
                    return CreditsPageObjects;
                case EMainMenuPage.PlayerSelection:
                    return PlayerSelectionPageObjects;
                case EMainMenuPage.LoadGame:
                    return LoadGamePageObjects;
                case EMainMenuPage.DroneSelection:
                    return DroneSelectionPageObjects;
                case EMainMenuPage.DemoMain:
                    return DemoMainPageObjects;
                case EMainMenuPage.DemoMissionSelection:
                    return DemoMissionSelectionPageObjects;
                case EMainMenuPage.AboutNimbatus:
                    return AboutPageObjects;
                default:
                    return null;
            }
        }
    }
}
