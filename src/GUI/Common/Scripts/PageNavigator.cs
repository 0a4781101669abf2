using System;
using UnityEngine;

namespace Assets.Nimbatus.GUI.Common.Scripts
{
    /// <summary>
    /// Slides a screen's pages in and out: only the requested page shows, None hides them all.
    /// PageToLoad lets another screen choose the page that shows on load; Start applies it once,
    /// then the request goes back to Main.
    /// </summary>
    public abstract class PageNavigator<TNavigator, TPage> : MonoBehaviour
        where TNavigator : PageNavigator<TNavigator, TPage>
        where TPage : struct, Enum
    {
        public static TPage CurrentPage;
        public static TPage PageToLoad;

        public static TNavigator Instance;

        public void Awake()
        {
            Instance = (TNavigator)this;
        }

        public void OnDisable()
        {
            Instance = null;
        }

        public void Start()
        {
            NavigateTowards(PageToLoad);
            PageToLoad = default(TPage);
        }

        public void NavigateTowards(TPage page)
        {
            foreach (TPage other in Enum.GetValues(typeof(TPage)))
            {
                if (!other.Equals(page))
                {
                    Play(GetPageObjects(other), false);
                }
            }
            Play(GetPageObjects(page), true);

            CurrentPage = page;
        }

        /// <summary>
        /// The tweens of a page; null for None.
        /// </summary>
        protected abstract TweenPosition[] GetPageObjects(TPage page);

        private static void Play(TweenPosition[] positions, bool forward)
        {
            foreach (var position in positions ?? new TweenPosition[0])
            {
                position.Play(forward);
            }
        }
    }
}
