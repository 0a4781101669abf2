/*
 * Button handler that asks DronePartManager to load the default drone.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
	public class LoadDefaultDrone : MonoBehaviour
	{
		public void OnClick()
		{
			DronePartManager.LoadDefaultDrone();
		}
	}
}
