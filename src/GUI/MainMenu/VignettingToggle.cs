/*
 * Binds a toggle to the vignetting setting: Awake shows the stored value and registers OnChange to
 * write each change back, and OnDestroy removes the handler again.
 */
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    [UsedImplicitly]
    public class VignettingToggle : MonoBehaviour
    {
        private UIToggle _toggle;

        public void Awake()
        {
            _toggle = GetComponent<UIToggle>();
            _toggle.value = GameSettings.VignettingActive;

            EventDelegate.Add(_toggle.onChange, OnChange);
        }

        public void OnDestroy()
        {
            EventDelegate.Remove(_toggle.onChange, OnChange);
        }

        public void OnChange()
        {
            // UIToggle.current is the toggle raising the change.
            GameSettings.VignettingActive = UIToggle.current.value;
        }
    }
}
