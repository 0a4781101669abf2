/*
 * Each frame, once the save game is loaded and a PlayerManager instance exists, writes the player
 * level as a white "Level: " followed by an orange number.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class DisplayPlayerLevel : MonoBehaviour
    {
        public UILabel Label;

        public void Update()
        {
            if(SaveGameManager.HasBeenLoaded && PlayerManager.Instance != null)
            {
                Label.text = LabelHelper.White + "Level: " + LabelHelper.Orange + PlayerManager.Instance.Level;
            }
        }
    }
}
