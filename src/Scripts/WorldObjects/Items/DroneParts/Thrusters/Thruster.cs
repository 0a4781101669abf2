using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Thrusters
{
    /// <summary>
    /// Pushes the drone along its up direction while its key is held and there is fuel; the speed
    /// modifier of the drone settings scales the push.
    /// </summary>
    public class Thruster : BindableDronePart
    {
        public float Force = 400f;
        public float FuelPerSecond = 5f;
        public ParticleSystem ThrustParticles;
        public string ThrustSound;

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            var fuel = FuelPerSecond * Time.fixedDeltaTime;
            var thrusting = Activated && CanControlDrone && !IsBroken && !RuntimeGlobals.IsGamePaused
                            && !RuntimeGlobals.IsMovementBlocked && IsMainKeyPressed() && FuelManager.HasFuel(fuel);
            if (thrusting)
            {
                FuelManager.UseFuel(fuel);
                Rigidbody.AddForce(transform.up * Force * RuntimeGlobals.DroneSettings.SpeedModifier);
                StartSoundLoop(ThrustSound);
            }
            else
            {
                StopActiveSoundLoop();
            }
            if (ThrustParticles != null)
            {
                var emission = ThrustParticles.emission;
                emission.enabled = thrusting;
            }
        }
    }
}
