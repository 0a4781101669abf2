/*
 * Slides the boss location screen between its main page and its drone selection page by playing
 * groups of position tweens forward or in reverse. The live instance is published in a static
 * field so other components can call NavigateTowards. The chosen page is kept in static state that
 * outlives the component. Start always opens the main page, overwriting whatever PageToLoad held.
 */
using UnityEngine;

namespace Assets.Nimbatus.GUI.BossLocation.Scripts
{
    public class BossLocationNavigator : MonoBehaviour
    {
        public static EBossLocationPage CurrentPage;
        public static EBossLocationPage PageToLoad = EBossLocationPage.None;

        /// <summary>
        /// Set in Awake and cleared in OnDisable, so it is null while the screen is disabled.
        /// </summary>
        public static BossLocationNavigator Instance;

        public TweenPosition[] MainPageObjects;
        public TweenPosition[] DroneSelectionObjects;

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
            PageToLoad = EBossLocationPage.Main;
            NavigateTowards(PageToLoad);
        }

        public void NavigateTowards(EBossLocationPage page)
        {
            // Each page case plays its own tweens forward and the other group in reverse, while
            // None reverses both. A value with no case moves nothing but is still stored as
            // CurrentPage.
            switch (page)
            {
                case EBossLocationPage.Main:
                    PlayForward(MainPageObjects);
                    PlayBackwards(DroneSelectionObjects);
                    break;
                case EBossLocationPage.DroneSelection:
                    PlayForward(DroneSelectionObjects);
                    PlayBackwards(MainPageObjects);
                    break;
                case EBossLocationPage.None:
                    PlayBackwards(MainPageObjects);
                    PlayBackwards(DroneSelectionObjects);
                    break;
            }

            CurrentPage = page;
        }

        private void PlayForward(TweenPosition[] positions)
        {
            foreach (var position in positions)
            {
                position.PlayForward();
            }
        }

        private void PlayBackwards(TweenPosition[] positions)
        {
            foreach (var position in positions)
            {
                position.PlayReverse();
            }
        }
    }
}
