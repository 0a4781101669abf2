using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects
{
    /// <summary>
    /// Base of the game's objects: an id that saves refer to, the physics components, the gravity
    /// of the running mode and sounds.
    /// </summary>
    public class NimbatusObject : MonoBehaviour
    {
        public const float Gravity = 9.81f;

        public string UniqueId;

        /// <summary>
        /// Set to keep the running mode's gravity off this object.
        /// </summary>
        public bool DeactivateGravity;

        private string _activeSoundLoop;

        public bool HasBeenLoaded { get; set; }
        public Rigidbody Rigidbody { get; private set; }
        public Collider Collider { get; private set; }
        public bool HasPlanetaryGravity { get; private set; }
        public bool HasDownwardsGravity { get; private set; }

        public virtual void Awake()
        {
            Rigidbody = GetComponent<Rigidbody>();
            Collider = GetComponent<Collider>();
            HasPlanetaryGravity = RunningModeSpecifics.Has(ERunningModeSpecific.PlanetaryGravity);
            HasDownwardsGravity = RunningModeSpecifics.Has(ERunningModeSpecific.DownwardsGravity);
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Planetary gravity pulls towards the world's origin, downwards gravity pulls down.
        /// </summary>
        public virtual void FixedUpdate()
        {
            if (DeactivateGravity || Rigidbody == null || Rigidbody.isKinematic)
            {
                return;
            }

            if (HasPlanetaryGravity)
            {
                Rigidbody.AddForce(-transform.position.normalized * Gravity, ForceMode.Acceleration);
            }
            else if (HasDownwardsGravity)
            {
                Rigidbody.AddForce(Vector3.down * Gravity, ForceMode.Acceleration);
            }
        }

        public virtual void OnDisable()
        {
            StopActiveSoundLoop();
        }

        /// <summary>
        /// Called once the world has loaded.
        /// </summary>
        public virtual void WakeUp()
        {
        }

        public void PlaySound(string soundId)
        {
            if (!string.IsNullOrEmpty(soundId))
            {
                AudioController.Play(soundId, transform);
            }
        }

        public void StartSoundLoop(string soundId)
        {
            if (!string.IsNullOrEmpty(soundId) && _activeSoundLoop != soundId)
            {
                StopActiveSoundLoop();
                _activeSoundLoop = soundId;
                AudioController.Play(soundId, transform);
            }
        }

        public void StopActiveSoundLoop()
        {
            if (_activeSoundLoop != null)
            {
                AudioController.Stop(_activeSoundLoop);
                _activeSoundLoop = null;
            }
        }
    }
}
