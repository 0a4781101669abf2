/*
 * Skips the base key handling unless MainMenuNavigator.CurrentPage equals ActivePage, so the key
 * only acts on its own page.
 */
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class BackButtonKeyBinding : UIKeyBinding
    {
        public EMainMenuPage ActivePage;

        protected override void Update()
        {
            if (MainMenuNavigator.CurrentPage == this.ActivePage)
            {
                base.Update();
            }
        }
    }
}
