/*
 * Switches the race location screen between its main, demo main and drone selection pages by
 * sliding groups of TweenPosition objects in or out. Awake publishes the component as the static
 * Instance that the page buttons call. Start opens DemoMain or Main depending on demo mode.
 * NavigateTowards records the shown page in the static CurrentPage.
 */
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public class RaceLocationNavigator : MonoBehaviour
    {
        #region Fields

        public TweenPosition[] MainPageObjects;
        public TweenPosition[] DemoMainPageObjects;
        public TweenPosition[] DroneSelectionObjects;

        public static ERaceLocationPage CurrentPage;
        public static ERaceLocationPage PageToLoad = ERaceLocationPage.None;

        public static RaceLocationNavigator Instance;
        #endregion

        #region UnityMethods

        public void Awake()
        {
            // The last navigator to wake replaces any earlier one.
            Instance = this;
        }

        public void Start()
        {
            if (RuntimeGlobals.DemoMode)
            {
                // Start chooses the page from demo mode alone.
                PageToLoad = ERaceLocationPage.DemoMain;
            }
            else
            {
                PageToLoad = ERaceLocationPage.Main;
            }

            NavigateTowards(PageToLoad);
        }

        #endregion

        #region Methods

        public void NavigateTowards(ERaceLocationPage page)
        {
            // Every group is reversed first so that only the requested group slides in; a page
            // without a case below, such as None, leaves all groups slid out.
            this.PlayBackwards(this.DroneSelectionObjects);
            this.PlayBackwards(this.MainPageObjects);
            this.PlayBackwards(this.DemoMainPageObjects);

            switch (page)
            {
                case ERaceLocationPage.Main:
                    this.PlayForward(this.MainPageObjects);
                    break;
                case ERaceLocationPage.DroneSelection:
                    this.PlayForward(this.DroneSelectionObjects);
                    break;
                case ERaceLocationPage.DemoMain:
                    this.PlayForward(this.DemoMainPageObjects);
                    break;

                case ERaceLocationPage.None:
                    this.PlayBackwards(this.MainPageObjects);
                    this.PlayBackwards(this.DroneSelectionObjects);
                    break;
            }

            // Recorded even for None.
            CurrentPage = page;
        }

        private void PlayForward(TweenPosition[] positions)
        {
            foreach (var tween in positions)
            {
                tween.PlayForward();
            }
        }

        private void PlayBackwards(TweenPosition[] positions)
        {
            foreach (var tween in positions)
            {
                tween.PlayReverse();
            }
        }

        #endregion
    }
}
