/*
 * Fills a scrolling grid with one slot per usable item of type T and returns the created slots.
 * Candidates come from the item cache, minus root drone parts, locked items, items failing their
 * requirements or the optional check, and weapons unless includeWeapons is set. Old grid children
 * are destroyed, then each new slot gets its item, drag setting and scroll panel. The grid is then
 * repositioned and the panel reset so the new layout shows from the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    public class FillupItems<T> : MonoBehaviour where T : NimbatusItem
    {
        public static List<ItemSlot> FillUp(UIScrollView panel, UIGrid grid, GameObject itemPrefab, bool dragAndDrop, bool includeWeapons, Func<T, bool> checkFunction = null)
        {
            var items =
                ItemManager.ItemCache.OfType<T>().Where(dp => !(dp is RootDronePart)).Where(dp => dp.Unlocked).ToList();

            if (checkFunction != null)
            {
                // With a check function, an item must pass both MeetsRequirements and the check.
                items = items.Where(item => item.MeetsRequirements() && checkFunction(item)).ToList();
            }
            else
            {
                items = items.Where(item => item.MeetsRequirements()).ToList();
            }

            if (!includeWeapons)
            {
                items = items.Where(item => !(item is Weapon)).ToList();
            }


            List<GameObject> children =
            grid.transform
                .Cast<Transform>().Select(child => child.gameObject).ToList();
            // Copied to a list first so destroying children does not alter the transform during
            // enumeration.
            children.ForEach(DestroyImmediate);

            if (includeWeapons)
            {
                // Sorting by rarity happens only when weapons are included; otherwise items keep
                // cache order. List.Sort is not stable, so items of equal rarity may swap places.
                items.Sort((a, b) => a.Rarity.CompareTo(b.Rarity));
            }

            var itemSlots = new List<ItemSlot>();

            foreach (var dp in items)
            {
                var entry = Instantiate(itemPrefab);
                var itemSlot = entry.GetComponent<ItemSlot>();
                itemSlot.Item = dp;
                itemSlot.AllowDragAndDrop = dragAndDrop;
                itemSlot.Init(panel);

                itemSlots.Add(itemSlot);

                entry.transform.position = grid.transform.position;
                entry.transform.parent = grid.transform;
                entry.transform.localScale = itemPrefab.transform.localScale;
            }

            grid.Reposition();
            panel.ResetPosition();

            return itemSlots;
        }
    }
}
