/*
 * Registers the ship in RuntimeGlobals and makes it the camera's second target while the player is
 * within CameraDistance. When the player moves away, it clears the target only if the target is
 * still this ship.
 */
namespace Assets.Nimbatus.Scripts.World.Missions
{
    using Scripts.Persistence;
    using Scripts.Characters.Player;

    using UnityEngine;

    public class SpaceShip : MonoBehaviour
    {
        public SpaceShipLandingZone LandingZone;

        public float CameraDistance = 100;

        public void Awake()
        {
            RuntimeGlobals.SpaceShip = this;
        }

        public void Update()
        {
            if (Vector2.Distance(transform.position, RuntimeGlobals.NimbatusPlayer.transform.position) < CameraDistance)
            {
                RuntimeGlobals.Camera.SecondTarget = this.gameObject;
            }
            else if (RuntimeGlobals.Camera.SecondTarget == this.gameObject)
            {
                RuntimeGlobals.Camera.SecondTarget = null;
            }
        }

    }
}
