/*
 * Ends the current race when any collider on the player's layer enters this trigger, which
 * RaceTrackManager attaches to the last track part.
 */
using UnityEngine;
using Assets.Nimbatus.Scripts.Persistence;

namespace Assets.Nimbatus.Scripts.Starmap.Races
{
	public class RaceFinishZone : MonoBehaviour
	{
		public void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.layer == RuntimeGlobals.NimbatusPlayer.gameObject.layer)
			{
				var location = StarmapManager.CurrentLocation as StarmapRaceLocation;
				if (location != null)
				{
					location.FinishRace();
				}
			}
		}
	}
}
