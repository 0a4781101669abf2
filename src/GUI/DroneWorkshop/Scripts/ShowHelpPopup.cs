using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    public class ShowHelpPopup : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances; the first one to start while it is set toggles the popup once.
        /// </summary>
        private static bool _showPopup = false;

        public void Start()
        {
            if (_showPopup)
            {
                GetComponent<TweenPosition>().Toggle();
                _showPopup = false;
            }
        }
    }
}
