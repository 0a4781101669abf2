/*
 * Holds the single globally dragged item. Its setter marks the new item as dragged and the old one
 * as no longer dragged.
 */
namespace Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging
{
    public static class DragAndDropHelper
    {
        private static NimbatusItem _draggedItem;
        public static NimbatusItem DraggedItem
        {
            get
            {
                return _draggedItem;
            }
            set
            {
                // The new item is flagged first, so reassigning the same item leaves it flagged as
                // not dragged.
                if (value != null)
                {
                    value.IsDragged(true);
                }

                if(_draggedItem != null)
                    _draggedItem.IsDragged(false);

                _draggedItem = value;
            }
        }
    }
}
