/*
 * Binds a UI toggle to GameSettings.AntiAliasingActive. Awake sets the toggle from the setting
 * before subscribing, so that first value is not written back. After that, each change is stored,
 * and OnDestroy removes the handler from the toggle.
 */
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class AntiAliasingToggle : MonoBehaviour
    {
        private UIToggle _toggle;

        public void Awake()
        {
            _toggle = GetComponent<UIToggle>();
            _toggle.value = GameSettings.AntiAliasingActive;
            EventDelegate.Add(_toggle.onChange, OnChange);
        }

        public void OnDestroy()
        {
            EventDelegate.Remove(_toggle.onChange, OnChange);
        }

        public void OnChange()
        {
            GameSettings.AntiAliasingActive = UIToggle.current.value;
        }
    }
}
