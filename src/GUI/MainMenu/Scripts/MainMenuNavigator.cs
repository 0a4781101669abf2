using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    /// <summary>
    /// Slides the main menu's pages in and out. PageToLoad lets another screen choose the page that
    /// shows on load.
    /// </summary>
    public class MainMenuNavigator : MonoBehaviour
    {
        public static EMainMenuPage CurrentPage;
        public static EMainMenuPage PageToLoad = EMainMenuPage.Main;

        public static MainMenuNavigator Instance;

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

        public void Awake()
        {
            Instance = this;
        }

        public void OnDisable()
        {
            Instance = null;
        }

        public void Start()
        {
            // Applies the requested page, then resets the request to Main, so a request made
            // elsewhere takes effect only once.
            NavigateTowards(PageToLoad);
            PageToLoad = EMainMenuPage.Main;
        }

        public void NavigateTowards(EMainMenuPage page)
        {
            // Every page is reversed first, so only the requested one ends up shown; None hides all.
            foreach (EMainMenuPage other in System.Enum.GetValues(typeof(EMainMenuPage)))
            {
                if (other != page)
                {
                    PlayBackwards(GetPageObjects(other));
                }
            }
            PlayForward(GetPageObjects(page));

            CurrentPage = page;
        }

        private TweenPosition[] GetPageObjects(EMainMenuPage page)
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

        private void PlayForward(TweenPosition[] positions)
        {
            foreach (var position in positions ?? new TweenPosition[0])
            {
                position.PlayForward();
            }
        }

        private void PlayBackwards(TweenPosition[] positions)
        {
            foreach (var position in positions ?? new TweenPosition[0])
            {
                position.PlayReverse();
            }
        }
    }
}
