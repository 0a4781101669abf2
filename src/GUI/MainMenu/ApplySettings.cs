/*
 * A button that, when clicked, calls GameSettings.Apply to apply the current game settings.
 */
using JetBrains.Annotations;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class ApplySettings : MonoBehaviour
    {
        public void OnClick()
        {
            GameSettings.Apply();
        }
    }
}
