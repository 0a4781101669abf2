/*
 * Loads the bloom intensity into a slider in Awake and writes it back to GameSettings whenever the
 * slider moves.
 */
using System;
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    internal class BloomIntensitySlider : MonoBehaviour
    {
        private UISlider _slider;
        private float _currentValue;

        public void Awake()
        {
            this._slider = GetComponent<UISlider>();
            // The slider runs from 0 to 1, the setting from 0 to 10.
            _slider.value = GameSettings.BloomIntensity / 10f;
        }

        public void Update()
        {
            // _currentValue starts at 0, so on the first frame the loaded value is written back
            // once; for example, a slider at 0.35 stores 3.5.
            if (Math.Abs(this._slider.value - this._currentValue) > 0.0001f)
            {
                GameSettings.BloomIntensity = _slider.value * 10f;
                this._currentValue = this._slider.value;
            }
        }
    }
}
