using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.Common.Scripts
{
    public class DisableInDemoMode : MonoBehaviour
    {
        /// <summary>
        /// Runs in Awake so the object is deactivated before its Start or first frame.
        /// </summary>
        public void Awake()
        {
            if (RuntimeGlobals.DemoMode)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
