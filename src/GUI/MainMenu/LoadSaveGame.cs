/*
 * One row of the save-game list. Start shows the save game's text on the label. A click saves the
 * current game, loads this save game from its path and moves the main menu to the ship page.
 */
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class LoadSaveGame : MonoBehaviour
    {
        public SaveGameInformation SaveGameInfo;
        private UILabel _label;

        public void Start()
        {
            _label = GetComponent<UILabel>();
            // Rows without save information keep whatever text their label already has.
            if (SaveGameInfo != null)
            {
                _label.text = SaveGameInfo.ToString();
            }
        }

        [UsedImplicitly]
        public void OnClick()
        {
            SaveGameManager.SaveGame();
            SaveGameManager.LoadGame(SaveGameInfo.Path);
            MainMenuNavigator.Instance.NavigateTowards(EMainMenuPage.SpaceShip);
        }
    }
}
