/*
 * Pre-fills an input label with a default player name and, on click, starts a new game under
 * whatever name the label then holds.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    [UsedImplicitly]
    public class SavePlayerName : MonoBehaviour
    {
        public SimpleInputLabel Input;

        public void Start()
        {
            Input.Label.text = "New Player";
        }

        public void OnClick()
        {
            SaveGameManager.StartNewGame(Input.Label.text);
        }
    }
}
