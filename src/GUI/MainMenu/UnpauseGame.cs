/*
 * On click, clears the pause flag; ShowIngameMenu follows that flag on the next frame and hides
 * its menu.
 */
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    [UsedImplicitly]
    public class UnpauseGame : MonoBehaviour
    {
        public void OnClick()
        {
            RuntimeGlobals.IsGamePaused = false;
        }
    }
}
