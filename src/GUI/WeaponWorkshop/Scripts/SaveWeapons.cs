/*
 * On click, if the slot holds a Weapon, adds it to the item cache and then saves item states, so
 * the added weapon is included in the save.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using UnityEngine;

namespace Assets.Nimbatus.GUI.WeaponWorkshop.Scripts
{
    public class SaveWeapons : MonoBehaviour
    {
        public ItemSlot ItemSlot;

        public void OnClick()
        {
            var weapon = ItemSlot.Item as Weapon;
            if (weapon != null)
            {
                ItemManager.AddItemToCache(weapon);
                ItemManager.SaveItemStates();
            }
        }
    }
}
