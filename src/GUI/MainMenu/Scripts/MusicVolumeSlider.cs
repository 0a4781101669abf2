/*
 * Keeps the music volume setting in step with a slider, polling each frame and applying sound
 * settings only when the slider has moved.
 */
using System;
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    [UsedImplicitly]
    class MusicVolumeSlider : MonoBehaviour
    {
        private UISlider _slider;
        private float _currentValue;

        public void Awake()
        {
            _slider = GetComponent<UISlider>();
            _slider.value = GameSettings.MusicVolume;
        }

        public void Update()
        {
            // _currentValue starts at 0, so a stored volume above 0.0001 is written back and
            // applied on the first frame; moves of 0.0001 or less are ignored.
            if (Math.Abs(_slider.value - _currentValue) > 0.0001f)
            {
                GameSettings.MusicVolume = _slider.value;
                GameSettings.ApplySoundSettings();
                _currentValue = _slider.value;
            }
        }
    }
}
