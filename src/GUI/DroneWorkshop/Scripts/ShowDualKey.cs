/*
 * A button that switches the key selector between single and dual key binding for the selected
 * bindable drone part. Each frame it hides its label and collider while the part needs a secondary
 * key, so it can't be clicked then. A click writes its Show flag into ShowKeySelector.ShowDualKey,
 * which that component reads in its own Update.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Selection;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    [RequireComponent(typeof(UILabel))]
    public class ShowDualKey : MonoBehaviour
    {
        public bool Show;

        private Collider _collider;
        private UILabel _label;

        public void Start()
        {
            this._label = GetComponent<UILabel>();
            this._collider = GetComponent<Collider>();
        }

        public void Update()
        {
            if (ItemSelector.SelectedItem is BindableDronePart)
            {
                var bindableDronePart = ItemSelector.SelectedItem as BindableDronePart;
                if (bindableDronePart.NeedsSecondaryKeyBinding)
                {
                    _label.enabled = false;
                    _collider.enabled = false;
                }
                else
                {
                    _label.enabled = true;
                    _collider.enabled = true;
                }
            }
        }

        public void OnClick()
        {
            if (!this.Show && ItemSelector.SelectedItem is BindableDronePart)
            {
                var bindableDronePart = ItemSelector.SelectedItem as BindableDronePart;
                // Going back to a single key drops the secondary binding; otherwise
                // ShowKeySelector would turn the dual view back on, because it checks
                // HasSecondaryKeyBinding.
                bindableDronePart.HasSecondaryKeyBinding = false;
            }
            ShowKeySelector.ShowDualKey = this.Show;
        }
    }
}
