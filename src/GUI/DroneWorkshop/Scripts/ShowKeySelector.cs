/*
 * Each frame slides the key selector in while a bindable drone part is selected and out otherwise,
 * and shows either the single or the dual key panel inside it. The static ShowDualKey flag is set
 * by ShowDualKey buttons and reset here whenever the selection changes or clears.
 */
using Assets.Nimbatus.GUI.DroneWorkshop.Scripts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Selection;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    public class ShowKeySelector : MonoBehaviour
    {
        public TweenPosition SingleKeyTween;
        public TweenPosition DualKeyTween;
        public static bool ShowDualKey;

        private BindableDronePart _lastPart;
        private TweenPosition _tween;

        public void Start()
        {
            _tween = GetComponent<TweenPosition>();
        }

        public void Update()
        {
            if (ItemSelector.SelectedItem is BindableDronePart)
            {
                var bindableDronePart = ItemSelector.SelectedItem as BindableDronePart;

                // A newly selected part starts from the single view, so a dual choice made for the
                // previous part does not carry over.
                if (bindableDronePart != this._lastPart)
                    ShowDualKey = false;

                this._lastPart = bindableDronePart;

                if (!ShowDualKey)
                    ShowDualKey = bindableDronePart.HasSecondaryKeyBinding || bindableDronePart.NeedsSecondaryKeyBinding;

                if (ShowDualKey)
                {
                    SingleKeyTween.Play(false);
                    DualKeyTween.Play(true);
                }
                else
                {
                    DualKeyTween.Play(false);
                    SingleKeyTween.Play(true);
                }
                _tween.Play(true);
            }
            else
            {
                _tween.Play(false);
                SingleKeyTween.Play(false);
                DualKeyTween.Play(false);
                ShowDualKey = false;
            }
        }
    }
}
