/*
 * Binds a toggle to the full-screen setting: Awake shows the stored value and registers OnChange,
 * which writes each change back, and OnDestroy unregisters it.
 */
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class FullScreenToggle : MonoBehaviour
    {
        private UIToggle _toggle;

        public void Awake()
        {
            _toggle = GetComponent<UIToggle>();
            _toggle.value = GameSettings.UseFullScreen;

            EventDelegate.Add(_toggle.onChange, OnChange);
        }

        public void OnDestroy()
        {
            EventDelegate.Remove(_toggle.onChange, OnChange);
        }

        public void OnChange()
        {
            // UIToggle.current is the toggle raising the change.
            GameSettings.UseFullScreen = UIToggle.current.value;
        }
    }
}
