/*
 * Deactivates its game object at start when the named drone does not exist, or, with Inverse set,
 * when it does.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class HideWhenNoDroneAvailable : MonoBehaviour
    {
        public string DroneName;

        public bool Inverse;
        
        /// <summary>
        /// The check runs once and never reactivates the object, so later drone changes are not
        /// reflected.
        /// </summary>
        public void Start()
        {
            if (Inverse)
            {
                if (DronePartManager.DroneExists(DroneName))
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                if (!DronePartManager.DroneExists(DroneName))
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
