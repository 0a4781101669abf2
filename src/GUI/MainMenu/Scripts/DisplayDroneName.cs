/*
 * Each frame shows the name the save game holds for the drone type set in DroneType.
 */
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class DisplayDroneName : MonoBehaviour
    {
        public string DroneType;
        public UILabel Label;

        public void Update()
        {
            Label.text = SaveGameManager.GetDroneName(DroneType);
        }
    }
}
