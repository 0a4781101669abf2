/*
 * A trigger pickup that applies its effect for Duration through PickupManager when a drone part
 * touches it, then destroys itself; it can also roll whether to drop and drift toward the player.
 */
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Pickups
{
    public class Pickup : MonoBehaviour
    {
        public EPickupEffect PickupEffect;
        public float Probability;
        public float Duration;
        public bool MoveTowardsPlayer;
        public ERunningModeSpecific RunningModeSpecific;
        private readonly System.Random _randomGenerator = new System.Random();
        private bool _hasBeenPickedUp;

        /// <summary>
        /// Probability is a percentage: Next(0, 100) yields 0 to 99, so 30 passes 30 of 100 rolls,
        /// 100 or more always passes and 0 or less never does; the running mode must match first.
        /// </summary>
        public bool ShouldDrop()
        {
            if (!RunningModeSpecifics.Has(RunningModeSpecific))
            {
                return false;
            }

            return _randomGenerator.Next(0, 100) < Probability;
        }

        public void OnTriggerEnter(Collider other)
        {
            // Several parts may touch it in one step, before the Destroy is done: it is taken once.
            if (other.gameObject.tag == "DronePart" && !_hasBeenPickedUp)
            {
                _hasBeenPickedUp = true;
                DoPickUp();
                Destroy(gameObject); // Destroy pickup as soon as drone hits it
            }
        }

        public virtual void DoPickUp()
        {
            PickupManager.Instance.ApplyEffect(PickupEffect, Duration);
        }

        public virtual void Update()
        {
            if (MoveTowardsPlayer)
            {
                // MoveTowards does not overshoot, so the pickup closes at 20 units per second and
                // stops on the player.
                transform.position = Vector3.MoveTowards(transform.position, RuntimeGlobals.NimbatusPlayer.transform.position, Time.deltaTime * 20);
            }
        }
    }
}
