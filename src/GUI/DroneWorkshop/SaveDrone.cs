/*
 * Saves the drone built in the workshop when clicked. It first reports the active weapon and part
 * counts to Unity Analytics, then writes the item states, then the active drone, and finally the
 * save game, in that order.
 */
using System.Collections.Generic;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using JetBrains.Annotations;
using UnityEngine;


namespace Assets.Nimbatus.GUI.DroneWorkshop
{
    public class SaveDrone : MonoBehaviour
    {
        public void OnClick()
        {
            UnityEngine.Analytics.Analytics.CustomEvent("Drone Saved", new Dictionary<string, object>
            {
                { "Weapons", DronePartManager.ActiveNumberOfWeapons },
                { "Parts", DronePartManager.ActiveNumberOfDroneParts }
            });
            ItemManager.SaveItemStates ();
			DronePartManager.SaveActiveDrone ();
			// The drone's name is kept with the save game.
			SaveGameManager.SaveGame ();
		}
    }
}
