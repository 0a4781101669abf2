/*
 * Rewrites its label every frame with the active drone's weapon count over the allowed maximum,
 * for example "Weapons 2 / 4" for two weapons out of four.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    public class ShowNumberOfWeapons : MonoBehaviour
    {
        private UILabel _label;

        public void Awake()
        {
            this._label = GetComponent<UILabel>();
        }

        public void Update()
        {
            this._label.text = "Weapons " + DronePartManager.ActiveNumberOfWeapons + " / " +
                               DronePartManager.MaxNumberOfWeapons;
        }
    }
}
