/*
 * A background surface that handles item placement and camera panning. A click clears the
 * selection when nothing is being dragged, then tries a drop. Dragging pans the camera. Escape or
 * a right click throws away the dragged item. A drop places the dragged item if it agrees to be
 * placed, moving it just in front of the surface and selecting it.
 */
using Assets.Nimbatus.Scripts.Common.Cursor;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Selection;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging
{
    public class NimbatusItemDropSurface : MonoBehaviour
    {
        public float DragSpeed = 10f; 

        public void OnClick()
        {
            if (DragAndDropHelper.DraggedItem == null)
            {
                ItemSelector.SelectedItem = null;
            }

            // Try drag drop anyway :)
            OnDrop(null);
        }

        public void OnDrag()
        {
            var mouseDelta = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
            // Moves against the mouse motion, scaled by orthographicSize so a zoomed-out view pans
            // farther per mouse unit.
            RuntimeGlobals.Camera.transform.Translate(-mouseDelta * DragSpeed * Camera.main.orthographicSize);
        }

        public void Update()
        {
            // Escape acts on every frame it is held, while the right button acts only on the frame
            // it is pressed.
            if (Input.GetKey(KeyCode.Escape) || Input.GetMouseButtonDown(1))
            {
                if (DragAndDropHelper.DraggedItem != null)
                {
                    // Drone parts go through Delete; any other item is destroyed immediately.
                    DragAndDropHelper.DraggedItem.IsDraggable = false;
                    if (DragAndDropHelper.DraggedItem is DronePart)
                    {
                        var part = DragAndDropHelper.DraggedItem as DronePart;
                        part.Delete();
                    }
                    else
                    {
                        DestroyImmediate(DragAndDropHelper.DraggedItem.gameObject);
                    }
                    
                    NimbatusCursor.Clear();
                    // Clearing through the setter marks the item as no longer dragged.
                    DragAndDropHelper.DraggedItem = null;
                }
            }
        }

        public void OnDrop(GameObject o)
        {
            // An item that refuses placement stays dragged.
            if (DragAndDropHelper.DraggedItem != null &&
                DragAndDropHelper.DraggedItem.ShouldBePlaced())
            {

                PlaceItem(DragAndDropHelper.DraggedItem);
                NimbatusCursor.Clear();
                DragAndDropHelper.DraggedItem = null;
            }
        }

        public void PlaceItem(NimbatusItem item)
        {
            NimbatusCursor.Clear();
            // Sits one unit lower in z than the surface.
            item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y,
                transform.position.z - 1);
            item.Collider.enabled = true;
            ItemSelector.SelectedItem = item;
        }
    }
}
