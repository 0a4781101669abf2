/*
 * Fills a drop-down with the screen's supported resolutions as width-x-height text and selects the
 * stored setting. When the selection changes, it writes the chosen entry back into the width and
 * height settings.
 */
using System;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class LoadResolutions : MonoBehaviour
    {
        private UIPopupList _dropDownList;

        public void Awake()
        {
            _dropDownList = GetComponent<UIPopupList>();

            OnLoadResolutions();

            EventDelegate.Add(_dropDownList.onChange, ResolutionChanged);
        }

        public void OnDestroy()
        {
            EventDelegate.Remove(_dropDownList.onChange, ResolutionChanged);
        }

        private void OnLoadResolutions()
        {
            _dropDownList.items.Clear();
            foreach (var resolution in Screen.resolutions)
            {
                _dropDownList.items.Add(resolution.width + "x" + resolution.height);
            }

            // Uses the same text format as the items, so the stored resolution can match one of
            // them.
            _dropDownList.value = GameSettings.ScreenWidth + "x" + GameSettings.ScreenHeight;
        }

        public void ResolutionChanged()
        {
            // The value is split at the letter x: "1920x1080" gives part 0 = 1920 for the width
            // and part 1 = 1080 for the height.
            GameSettings.ScreenHeight = Convert.ToInt32(UIPopupList.current.value.Split('x')[1]);
            GameSettings.ScreenWidth = Convert.ToInt32(UIPopupList.current.value.Split('x')[0]);
        }
    }
}
