/*
 * Edits the active drone's saved name. Start loads the stored name into the input, and each frame
 * any change in the label text is written back to the save data.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    public class InputDroneName : MonoBehaviour
    {
        public SimpleInputLabel Input;

        /// <summary>
        /// Starts null, so the first Update with non-null label text saves it even when it matches
        /// the loaded name.
        /// </summary>
        private string _previousName;

        public void Start()
        {
            Input.SetOriginalText(SaveGameManager.GetDroneName(DronePartManager.ActiveDroneType));
        }

        public void Update()
        {
            if (Input.Label.text != _previousName)
            {
                _previousName = Input.Label.text;
                SaveGameManager.SetDroneName(DronePartManager.ActiveDroneType, Input.Label.text);
            }
        }
    }
}
