/*
 * Shows the owned drone brains in a scrolling grid and keeps the active drone's brain in step with
 * the centred slot. Start fills the grid. The first Update scrolls to the slot of the current
 * brain. Every Update after that copies the centred slot's brain onto the active root drone part.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Selection;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    public class LoadDroneBrains : MonoBehaviour
    {
        public UIGrid Grid;
        public GameObject ItemPrefab;
        public UIScrollView Panel;

        private UICenterOnChild _centerOnChild;
        private List<ItemSlot> _slots;
        /// <summary>
        /// Set in Start and cleared by the first Update, so the view is centred on the current
        /// brain exactly once.
        /// </summary>
        private bool _firstRun;

        public void Start()
        {
            _centerOnChild = GetComponent<UICenterOnChild>();
            _slots = FillupItems<DroneBrain>.FillUp(Panel, Grid, ItemPrefab, false, false);
            _firstRun = true;
        }

        public void Update()
        {
            if (_firstRun)
            {
                _firstRun = false;
                this.CenterOnSelected();
            }
            this.SelectCenteredItem();
        }

        private void CenterOnSelected()
        {
            var activeDroneBrain = DronePartManager.ActiveRootDronePart.DroneBrain;
            if (activeDroneBrain != null)
            {
                // Matches by UniqueId; if no slot holds the active brain, the view stays where it
                // is.
                var slot = _slots.FirstOrDefault(s => s.Item.UniqueId == activeDroneBrain.UniqueId);
                if(slot != null)
                    _centerOnChild.CenterOn(slot.transform);
            }
        }

        private void SelectCenteredItem()
        {
            var center = _centerOnChild.centeredObject;
            if (center != null)
            {
                var slot = center.GetComponent<ItemSlot>();
                var selectedBrainId = slot.Item.UniqueId;
                var activeBrain = DronePartManager.ActiveRootDronePart.DroneBrain;
                // Assigns only when the centred slot holds a different brain from the active one,
                // and does nothing while the drone has no brain at all.
                if (activeBrain != null && selectedBrainId != activeBrain.UniqueId)
                {
                    DronePartManager.ActiveRootDronePart.DroneBrain = slot.Item as DroneBrain;
                }
            }
        }
    }
}
