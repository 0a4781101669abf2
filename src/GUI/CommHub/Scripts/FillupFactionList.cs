/*
 * Rebuilds a scrolling list with one reputation entry per faction reported by the FactionManager.
 * Existing entries under the grid are destroyed first. Each new entry gets a ReputationDisplay if
 * the prefab lacks one, is given its faction and initialized, and is then parented to the grid at
 * the prefab's scale. Repositioning the grid and resetting the scroll view afterwards lays out the
 * entries and returns the view to its start.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using UnityEngine;

namespace Assets.Nimbatus.GUI.CommHub.Scripts
{
    public class FillupFactionList : MonoBehaviour
    {
        public UIGrid ItemGrid;
        public GameObject ItemPrefab;
        public UIScrollView ItemPanel;

        public void Start()
        {
            FillUpFactions();
        }

        public void FillUpFactions()
        {
            // Children are copied into a list first, because DestroyImmediate would otherwise
            // change the transform while it is being enumerated.
            List<GameObject> children =
            ItemGrid.transform
                .Cast<Transform>().Select(child => child.gameObject).ToList();
            children.ForEach(DestroyImmediate);

            var factions = SaveableMonobehaviour<FactionManager>.Instance.GetAllFactions();

            foreach (var faction in factions)
            {
                var entry = Instantiate(ItemPrefab);
                var reputationDisplay = entry.AddMissingComponent<ReputationDisplay>();
                reputationDisplay.Faction = faction.FactionType;
                reputationDisplay.Init();

                entry.transform.position = ItemGrid.transform.position;
                entry.transform.parent = ItemGrid.transform;
                entry.transform.localScale = ItemPrefab.transform.localScale;
            }

            ItemGrid.Reposition();
            ItemPanel.ResetPosition();
        }
    }
}
