/*
 * Shows or hides the comm hub's main page by playing its position tweens forward or in reverse,
 * with the live instance exposed statically while enabled. Start opens whichever page PageToLoad
 * names and then resets it to Main, so a value set before Start applies to one load only.
 */
using UnityEngine;

namespace Assets.Nimbatus.GUI.CommHub.Scripts
{
    public class CommHubNavigator : MonoBehaviour
    {
        public static ECommHubPage CurrentPage;
        public static ECommHubPage PageToLoad = ECommHubPage.Main;

        /// <summary>
        /// Assigned in Awake and set to null in OnDisable.
        /// </summary>
        public static CommHubNavigator Instance;

        public TweenPosition[] MainPageObjects;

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
            NavigateTowards(PageToLoad);
            PageToLoad = ECommHubPage.Main;
        }

        public void NavigateTowards(ECommHubPage page)
        {
            // Only Main and None have cases; any other value leaves the tweens alone but is still
            // recorded as CurrentPage.
            switch (page)
            {
                case ECommHubPage.Main:
                    PlayForward(MainPageObjects);
                    break;
                case ECommHubPage.None:
                    PlayBackwards(MainPageObjects);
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
