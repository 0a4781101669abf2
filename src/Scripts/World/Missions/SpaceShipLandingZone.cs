/*
 * When an object on the player's layer enters this trigger after the goal is met, marks the ship
 * as reached, completes the mission with the survival bonus and ends the game.
 */
namespace Assets.Nimbatus.Scripts.World.Missions
{
    using Assets.Nimbatus.Scripts.Persistence;

    using UnityEngine;

    public class SpaceShipLandingZone : MonoBehaviour
    {
        public void OnTriggerEnter(Collider other)
        {
            if (PlanetaryMissionManager.CurrentMission != null
                && other.gameObject.layer == RuntimeGlobals.NimbatusPlayer.gameObject.layer
                && PlanetaryMissionManager.CurrentMission.HasBeenReached())
            {
                PlanetaryMissionManager.CurrentMission.SpaceShipReached = true;
                PlanetaryMissionManager.CurrentMission.Finish(true);
                RuntimeGlobals.IsGameOver = true;
            }
        }
    }
}
