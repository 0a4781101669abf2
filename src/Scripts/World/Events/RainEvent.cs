/*
 * World event that runs a rain particle system above the player for Duration seconds, then winds
 * down. A ParticleImpact component gives its particles an instanced impact module.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Characters.Enemies;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Thrower;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Events
{
    public class RainEvent : WorldEvent
    {
        public ParticleSystem RainSystem;
        public ImpactModule ImpactModule;
        private ParticleSystem _particles;
        private ImpactModule _impactModule;

        protected override void RunEvent()
        {
            // 100 units above the player and 10 further along z.
            var pos = RuntimeGlobals.NimbatusPlayer.transform.position + new Vector3(0, 100, 10);
            _particles = Instantiate(RainSystem, pos, Quaternion.identity);

            var particleImpact = _particles.gameObject.AddComponent<ParticleImpact>();
            _impactModule = Instantiate(ImpactModule);
            particleImpact.ImpactModule = _impactModule;
            // Started by name, so the string has to match the method name.
            StartCoroutine("PositionRain");
            _particles.Play();
        }

        public IEnumerator PositionRain()
        {
            var startTime = Time.time;
            while (Time.time < startTime + Duration)
            {
                var pos = RuntimeGlobals.NimbatusPlayer.transform.position + new Vector3(0, 100, 10);
                _particles.transform.position = pos;
                // Rotation is reset each frame to the prefab's local rotation.
                _particles.transform.localRotation = RainSystem.transform.localRotation;
                yield return true;
            }
            _particles.Stop();
            WorldEventManager.RemoveEvent(this);
            // Waiting startLifetime after Stop lets drops already emitted finish. The impact
            // module lives just as long so those drops still hit.
            Destroy(_particles.gameObject, _particles.startLifetime);
            Destroy(_impactModule.gameObject, _particles.startLifetime);
            Destroy(gameObject);
        }
    }
}
