/*
 * On click, asks the world controller to start a new game.
 */
using Assets.Nimbatus.Scripts.World;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    [UsedImplicitly]
    public class StartNewGame : MonoBehaviour
    {
        public void OnClick()
        {
            WorldController.StartNewGame();
        }
    }
}
