/*
 * Binds a toggle to the vertical-sync setting: Awake shows the stored value and registers OnChange
 * to write each change back, and OnDestroy removes the handler.
 */
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class VSyncToggle : MonoBehaviour
    {
        private UIToggle _toggle;

        public void Awake()
        {
            _toggle = GetComponent<UIToggle>();
            _toggle.value = GameSettings.VSyncActive;

            EventDelegate.Add(_toggle.onChange, OnChange);
        }

        public void OnDestroy()
        {
            EventDelegate.Remove(_toggle.onChange, OnChange);
        }

        public void OnChange()
        {
            // UIToggle.current is the toggle raising the change.
            GameSettings.VSyncActive = UIToggle.current.value;
        }
    }
}
