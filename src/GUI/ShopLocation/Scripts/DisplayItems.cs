/*
 * Lists the current shop's items in a scrolling grid and keeps the shop label and completion flag
 * in step with the shop. Start fills the grid once. After a purchase, Update clears the grid and
 * marks the shop completed. Otherwise it refills the grid if it was never filled and marks a shop
 * with no items as sold out. Each fill rebuilds the grid's children from scratch.
 */
using Assets.Nimbatus.Scripts.Common;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using System.Linq;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Shops;
using UnityEngine;

namespace Assets.Nimbatus.GUI.ShopLocation.Scripts
{
    public class DisplayItems : MonoBehaviour
    {
        #region Fields
        
        public UIGrid ItemGrid;
        
        public ItemSlot ItemSlotPrefab;

        public UIScrollView ItemPanel;

        public UILabel ShopLabel;

        /// <summary>
        /// Set once the grid has been built for a shop; Update refills only while this is false.
        /// </summary>
        private bool _isFilledUp;

        private bool _hasItems;
        #endregion

        #region UnityMethods

        public void Start()
        {
            this.FillUpItems();
        }

        public void Update()
        {
            var shop = StarmapManager.CurrentLocation as StarmapShop;

            if (shop != null)
            {
                if (shop.HasBeenBought)
                {
                    this.ShopLabel.text = "Item Transfer Completed.";
                    // Repeated each frame while HasBeenBought holds.
                    this.ClearItems();

                    shop.HasBeenCompleted = true;
                }
                else
                {
                    if (!this._isFilledUp)
                    {
                        this.FillUpItems();
                    }

                    if (this._hasItems)
                    {
                        this.ShopLabel.text = "You can buy one of these rare Items";
                    }
                    else
                    {
                        this.ShopLabel.text = "We're sold out!";
                        shop.HasBeenCompleted = true;
                    }
                }
            }
        }
        #endregion

        #region Methods

        private void FillUpItems()
        {
            var shop = StarmapManager.CurrentLocation as StarmapShop;

            if (shop != null)
            {
                // Clears the shop's static selection so that no item from an earlier fill stays
                // selected.
                StarmapShop.SelectedItem = null;
                this.ClearItems();
                this._hasItems = false;

                foreach (var item in shop.GetItems())
                {
                    var instance = Instantiate(this.ItemSlotPrefab);
                    instance.Item = item;
                    instance.AllowDragAndDrop = false;
                    instance.Init();

                    instance.GetComponent<SelectItem>().Item = item;

                    // Placed at the grid's position, then parented, then rescaled to the prefab's
                    // scale, before Reposition lays the grid out.
                    instance.transform.position = this.ItemGrid.transform.position;
                    instance.transform.parent = this.ItemGrid.transform;
                    instance.transform.localScale = this.ItemSlotPrefab.transform.localScale;

                    this._hasItems = true;
                }

                this.ItemGrid.Reposition();
                this.ItemPanel.ResetPosition();

                this._isFilledUp = true;
            }
        }

        private void ClearItems()
        {
            // Children are copied into a list first because destroying them while iterating the
            // transform would change the sequence being walked.
            var gameObjects =
                this.ItemGrid.transform.Cast<Transform>().Select(child => child.gameObject).ToList();

            // DestroyImmediate removes them at once, so the Reposition that follows in the same
            // frame does not count the old slots.
            gameObjects.ForEach(DestroyImmediate);
        }

        #endregion
    }
}
