/*
 * Toggles the in-game pause menu while the game is neither over nor loading. Escape flips the
 * pause flag, and each frame the menu tween plays toward the pause state. Closing the menu also
 * slides the options and main sub-menus back.
 */
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    [UsedImplicitly]
    public class ShowIngameMenu : MonoBehaviour
    {
        public TweenPosition OptionsMenu;
        public TweenPosition MainMenu;

        private TweenPosition _tween;

        public void Start()
        {
            _tween = GetComponent<TweenPosition>();
        }

        public void Update()
        {
            if (!RuntimeGlobals.IsGameOver && !RuntimeGlobals.IsGameLoading)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    RuntimeGlobals.IsGamePaused = !RuntimeGlobals.IsGamePaused;
                }

                Show(RuntimeGlobals.IsGamePaused);
            }
        }

        public void Show(bool show)
        {
            // Play(true) runs the tween forward to show the menu, and Play(false) runs it backward
            // to hide it.
            _tween.Play(show);
            if (!show)
            {
                OptionsMenu.Play(false);
                MainMenu.Play(false);
            }
        }
    }
}
