/*
 * Each frame shows the save game's credits in orange followed by " Credits" in white, but only
 * after the save game has loaded.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class DisplayCurrency : MonoBehaviour
    {
        public UILabel Label;

        public void Update()
        {
            if (SaveGameManager.HasBeenLoaded)
            {
                Label.text = LabelHelper.Orange + SaveGameManager.Currency + LabelHelper.White + " Credits";
            }
        }
    }
}
