/*
 * Keeps one static reference to the navigator and plays the main page's position tweens forward or
 * in reverse, depending on the requested page. Start always opens the main page, and CurrentPage
 * records the last request.
 */
using UnityEngine;

namespace Assets.Nimbatus.GUI.ShopLocation.Scripts
{
    public class ShopLocationNavigator : MonoBehaviour
    {
        public TweenPosition[] MainPageObjects;
        public static EShopLocationPage PageToLoad = EShopLocationPage.None;
        public static EShopLocationPage CurrentPage;
        public static ShopLocationNavigator Instance;

        public void Awake()
        {
            Instance = this;
        }

        public void Start()
        {
            // PageToLoad is overwritten here, so any value set before Start is replaced with Main.
            PageToLoad = EShopLocationPage.Main;
            NavigateTowards(PageToLoad);
        }

        public void NavigateTowards(EShopLocationPage page)
        {
            // Only Main and None move tweens; any other page value still updates CurrentPage.
            switch (page)
            {
                case EShopLocationPage.Main:
                    PlayForward(MainPageObjects);
                    break;
                case EShopLocationPage.None:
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
