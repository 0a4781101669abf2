/*
 * On click, makes DroneName the active drone type in the drone part manager.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class SetActiveDrone : MonoBehaviour
    {
        public string DroneName;

        public void OnClick()
        {
            DronePartManager.ActiveDroneType = DroneName;
        }
    }
}
