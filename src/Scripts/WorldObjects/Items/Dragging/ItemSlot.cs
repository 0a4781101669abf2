using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Selection;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging
{
    /// <summary>
    /// One entry of an item list. A click selects its item; where dragging is allowed it takes a
    /// new copy of the item onto the cursor.
    /// </summary>
    public class ItemSlot : MonoBehaviour
    {
        public NimbatusItem Item;
        public bool AllowDragAndDrop;
        public UILabel Label;

        /// <summary>
        /// Shows the item; the list's scroll view is the panel the slot scrolls in.
        /// </summary>
        public void Init(UIScrollView panel = null)
        {
            if (Label != null && Item != null)
            {
                Label.text = LabelHelper.GetColorEncoding(Item.Rarity) + Item.Name;
            }
        }

        [UsedImplicitly]
        public void OnClick()
        {
            if (Item == null)
            {
                return;
            }

            if (AllowDragAndDrop && Item.IsDraggable && DragAndDropHelper.DraggedItem == null)
            {
                var instance = Instantiate(Item);
                instance.gameObject.SetActive(true);
                DragAndDropHelper.DraggedItem = instance;
                ItemSelector.SelectedItem = instance;
            }
            else
            {
                ItemSelector.SelectedItem = Item;
            }
        }
    }
}
