using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.Common.Scripts
{
    public class DisableInDemoMode : MonoBehaviour
    {
        /// <summary>
        /// Runs in Start, after DemoMode set the flag in Awake, and before the first frame.
        /// </summary>
        public void Start()
        {
            if (RuntimeGlobals.DemoMode)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
