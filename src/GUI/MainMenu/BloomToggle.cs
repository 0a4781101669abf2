/*
 * Keeps a UI toggle and GameSettings.BloomActive in step. Awake loads the setting before hooking
 * onChange, so that load is not written back. OnDestroy unhooks the handler again.
 */
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class BloomToggle : MonoBehaviour
    {
        private UIToggle _toggle;

        public void Awake()
        {
            _toggle = GetComponent<UIToggle>();
            _toggle.value = GameSettings.BloomActive;
            EventDelegate.Add(_toggle.onChange, OnChange);
        }

        public void OnDestroy()
        {
            EventDelegate.Remove(_toggle.onChange, OnChange);
        }

        public void OnChange()
        {
            GameSettings.BloomActive = UIToggle.current.value;
        }
    }
}
