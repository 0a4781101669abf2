/*
 * Shows and edits one key binding, the main or the secondary one as chosen by MainKey, of whatever
 * bindable drone part is currently selected. OnClick sets a waiting flag. While it is set, each
 * Update polls for a key and writes the first one found into the part, then clears the flag.
 * Otherwise Update shows the current binding or a prompt to assign one. Losing the selection
 * cancels any wait and blanks the label.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    public class BindedKeySelector : MonoBehaviour
    {
        /// <summary>
        /// When true, this selector reads and writes the part's main binding; when false, its
        /// secondary binding.
        /// </summary>
        public bool MainKey;
        public UILabel KeyLabel;

        private BindableDronePart _bindableDronePart;
        /// <summary>
        /// Set by OnClick; cleared once a key is captured or when no bindable part is selected.
        /// </summary>
        private bool _waitForKey;
        private Collider _collider;

	    public void Awake()
	    {
	        _collider = GetComponent<Collider>();
	    }

	    public void Update ()
	    {
            // Read again every frame, so the label follows selection changes at once; any other
            // kind of selected item counts as none.
            if (ItemSelector.SelectedItem is BindableDronePart) _bindableDronePart = ItemSelector.SelectedItem as BindableDronePart;
		    else _bindableDronePart = null;

		    if (_bindableDronePart == null)
		    {
		        _waitForKey = false;
                KeyLabel.text = String.Empty;
                return;
            }

		    if (_waitForKey)
		    {
		        KeyLabel.text = LabelHelper.Orange + "Press Key";
		        // While capturing, the collider is off so the widget takes no further clicks. The
		        // else branch turns it back on after capture.
		        _collider.enabled = false;

		        KeyCode pressedKey = FetchKey();
		        if (pressedKey != KeyCode.None)
		        {
		            if (MainKey)
		            {
		                _bindableDronePart.MainKeyCode = pressedKey;
		                _bindableDronePart.HasMainKeyBinding = true;
		                // Both branches mark the binding as manual, whichever key slot was
		                // changed.
		                _bindableDronePart.ManualKeyBinding = true;
		            }
		            else
		            {
		                _bindableDronePart.SecondaryKeyCode = pressedKey;
		                _bindableDronePart.HasSecondaryKeyBinding = true;
		                _bindableDronePart.ManualKeyBinding = true;
		            }

		            _waitForKey = false;
		        }
		    }
		    else
		    {
		        _collider.enabled = true;

		        if (MainKey)
		        {
		            // KeyCode.None means unbound. For example, with MainKeyName "Thrust" the
		            // prompt reads "Click to Assign" and then "Thrust Key" on a second line.
		            if (_bindableDronePart.MainKeyCode == KeyCode.None)
		            {
		                if (String.IsNullOrEmpty(_bindableDronePart.MainKeyName)) KeyLabel.text = LabelHelper.Orange + "Click to Assign Key";
                        else KeyLabel.text = LabelHelper.Orange + "Click to Assign" + LabelHelper.NewLine + LabelHelper.Orange + _bindableDronePart.MainKeyName + " Key";
		            }
		            else
		            {
                        if (String.IsNullOrEmpty(_bindableDronePart.MainKeyName)) KeyLabel.text = "Main Key:" + Environment.NewLine + LabelHelper.Orange + _bindableDronePart.MainKeyCode;
                        else KeyLabel.text = _bindableDronePart.MainKeyName + " :" + Environment.NewLine + LabelHelper.Orange + _bindableDronePart.MainKeyCode;
                    }
		        }
		        else
		        {
		            if (_bindableDronePart.SecondaryKeyCode == KeyCode.None)
		            {
		                if (String.IsNullOrEmpty(_bindableDronePart.SecondaryKeyName)) KeyLabel.text = LabelHelper.Orange + "Click to Assign Key";
                        else KeyLabel.text = LabelHelper.Orange + "Click to Assign" + LabelHelper.NewLine + LabelHelper.Orange + _bindableDronePart.SecondaryKeyName + " Key";
		            }
		            else
		            {
                        if (String.IsNullOrEmpty(_bindableDronePart.SecondaryKeyName)) KeyLabel.text = "Secondary Key:" + Environment.NewLine + LabelHelper.Orange + _bindableDronePart.SecondaryKeyCode;
                        else KeyLabel.text = _bindableDronePart.SecondaryKeyName + " :" + Environment.NewLine + LabelHelper.Orange + _bindableDronePart.SecondaryKeyCode;
                    }
		        }
		    }
	    }

        private KeyCode FetchKey()
        {
            // Keys are checked in enum order, and Input.GetKey is true while a key is held, so the
            // first held key in that order wins.
            IEnumerable<KeyCode> values = Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>();
            foreach (var keyCode in values)
            {
                if (Input.GetKey(keyCode)) return keyCode;
            }

            if (Input.GetMouseButtonDown(0)) return KeyCode.Mouse0;
            if (Input.GetMouseButtonDown(1)) return KeyCode.Mouse1;
            if (Input.GetMouseButtonDown(2)) return KeyCode.Mouse2;

            // Returning None leaves _waitForKey set, so polling repeats on the next frame.
            return KeyCode.None;
        }

	    /// <summary>
	    /// Only starts the capture; the next Update does the polling.
	    /// </summary>
	    public void OnClick()
	    {
	        _waitForKey = true;
	    }
    }
}
