/*
 * Rewrites its label every frame with the active drone's part count over the maximum, for example
 * "Parts 12 / 40".
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    public class ShowNumberOfDroneParts : MonoBehaviour
    {
        private UILabel _label;

        public void Awake()
        {
            this._label = GetComponent<UILabel>();
        }

        public void Update()
        {
            this._label.text = "Parts " + DronePartManager.ActiveNumberOfDroneParts + " / " + DronePartManager.MaxNumberOfDroneParts;
        }
    }
}
