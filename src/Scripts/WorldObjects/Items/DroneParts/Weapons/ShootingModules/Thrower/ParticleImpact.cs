/*
 * Forwards each particle collision from this object's ParticleSystem to ImpactModule, passing the
 * hit object, point and surface normal. Awake caches the particle system, which Unity's
 * OnParticleCollision callback then reads.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Thrower
{
    public class ParticleImpact : MonoBehaviour
    {
        public ImpactModule ImpactModule;

        private ParticleSystem _particleSystem;
        /// <summary>
        /// Reused event buffer that starts at 10 slots and only ever grows.
        /// </summary>
        private ParticleCollisionEvent[] _collisionEvents = new ParticleCollisionEvent[10];

        public void Awake()
        {
            _particleSystem = GetComponent<ParticleSystem>();
        }

        public void OnParticleCollision(GameObject other)
        {
            var maxEventSize = _particleSystem.GetSafeCollisionEventSize();
            // Grows the buffer to the size Unity reports as safe, so no collision events are cut
            // off.
            if (_collisionEvents.Length < maxEventSize)
            {
                _collisionEvents = new ParticleCollisionEvent[maxEventSize];
            }

            // Returns how many buffer slots were filled for this collider.
            var numCollisionEvents = ParticlePhysicsExtensions.GetCollisionEvents(_particleSystem, other, _collisionEvents);
            for (var i = 0; i < numCollisionEvents; i++)
            {
                ImpactModule.TriggerParticleImpact(_collisionEvents[i].colliderComponent.gameObject, _collisionEvents[i].intersection, _collisionEvents[i].normal);
            }
        }
    }
}
