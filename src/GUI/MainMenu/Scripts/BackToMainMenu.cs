/*
 * On click, goes to the demo main page when RuntimeGlobals.DemoMode is set and to the normal main
 * page otherwise, using the MainMenuNavigator instance.
 */
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class BackToMainMenu : MonoBehaviour
    {
        public void OnClick()
        {
            if (RuntimeGlobals.DemoMode)
            {
                MainMenuNavigator.Instance.NavigateTowards(EMainMenuPage.DemoMain);
            }
            else
            {
                MainMenuNavigator.Instance.NavigateTowards(EMainMenuPage.Main);
            }
        }
    }
}
