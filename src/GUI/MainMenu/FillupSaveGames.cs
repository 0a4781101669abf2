/*
 * Builds the list of save games under a grid, on start and again each time a game is saved while
 * enabled. It destroys the grid's old rows, waits one second, then adds one prefab instance per
 * save game, each with a LoadSaveGame component holding its information. It then chains keyboard
 * navigation through the rows: neighbours link up and down, every row clicks to a shared target,
 * and the last row links down to a fixed target that links back up to it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class FillupSaveGames : MonoBehaviour
    {
        public UIGrid ItemGrid;
        public GameObject ItemPrefab;
        public UIScrollView ItemPanel;

        public UIKeyNavigation NavigationTargetDown;
        public GameObject NavigationTargetClick;

        public void Start()
        {
            StartCoroutine(FillUpSavegames());
        }

        public void OnEnable()
        {
            // Saves made while the component is disabled do not trigger a refill.
            SaveGameManager.GameSaved += SaveGameManager_GameSaved;
        }

        public void OnDisable()
        {
            SaveGameManager.GameSaved -= SaveGameManager_GameSaved;
        }

        void SaveGameManager_GameSaved(object sender, System.EventArgs e)
        {
            // A fill that is still waiting would add the whole list a second time.
            StopAllCoroutines();
            StartCoroutine(FillUpSavegames());
        }

        [UsedImplicitly]
        public System.Collections.IEnumerator FillUpSavegames()
        {
            // Children are copied to a list first, because destroying them while walking the
            // transform would change the collection being enumerated. DestroyImmediate removes
            // them at once, so the child count below sees only the new rows.
            var oldChildren = ItemGrid.transform.Cast<Transform>().Select(child => child.gameObject).ToList();
            oldChildren.ForEach(DestroyImmediate);

            // The grid stays empty during this wait, and the save-game list is read only after it.
            yield return new WaitForSeconds(1);

            foreach (var saveGameInformation in SaveGameManager.GetAllSaveGames())
            {
                var item = Instantiate(ItemPrefab);
                var loadSaveGameComponent = item.AddMissingComponent<LoadSaveGame>();
                loadSaveGameComponent.SaveGameInfo = saveGameInformation;

                item.transform.position = ItemGrid.transform.position;
                // Setting the parent keeps the world position at the grid. The prefab's scale is
                // then restored as the local scale under the grid.
                item.transform.parent = ItemGrid.transform;
                item.transform.localScale = ItemPrefab.transform.localScale;
            }

            // Example with three rows: row 0 links down to row 1, and row 1 links up to row 0 and
            // down to row 2. Row 2 links up to row 1 and down to NavigationTargetDown, whose up
            // link points back at row 2. With no rows the loop does nothing, and
            // NavigationTargetDown keeps its old up link.
            for (var i = 0; i < ItemGrid.transform.childCount; i++)
            {
                var navKey = ItemGrid.transform.GetChild(i).gameObject.AddMissingComponent<UIKeyNavigation>();
                navKey.constraint = UIKeyNavigation.Constraint.Explicit;
                navKey.onClick = NavigationTargetClick;
                if (i > 0)
                {
                    var up = ItemGrid.transform.GetChild(i - 1);
                    navKey.onUp = up.gameObject;
                }
                if (i < ItemGrid.transform.childCount - 1)
                {
                    var down = ItemGrid.transform.GetChild(i + 1);
                    navKey.onDown = down.gameObject;
                }
                if (i == ItemGrid.transform.childCount - 1)
                {
                    navKey.onDown = NavigationTargetDown.gameObject;
                    NavigationTargetDown.onUp = navKey.gameObject;
                }
            }

            // Reposition lays out the new children, and ResetPosition scrolls the panel back to
            // its start.
            ItemGrid.Reposition();
            ItemPanel.ResetPosition();
        }
    }
}
