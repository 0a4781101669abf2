/*
 * A falling meteor that carves terrain as it moves, damages things nearby on impact and then
 * removes itself. Start schedules Die after LifeSpan. FixedUpdate adds gravity each physics step,
 * pulling toward the origin or straight down depending on the running mode, and slows the meteor
 * while it is frozen. Die can be reached by a collision, the timeout or the HealthPool's HasDied
 * event. It runs only once: it plays the explosion, stops the body and hides the meteor, then
 * destroys it 2 s later.
 */
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World.Terrain.Common;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.EventObjects
{

    public class Meteor : MonoBehaviour
    {
        public int ImpactRadius;
        public float LifeSpan;

        public string MeteorSound;
        public string ExplosionSound;

        public ParticleSystem ExplosionParticleSystem;

        internal HealthPool HealthPool;

        private CombatEffectReceiver _effectReceiver;

        public Rigidbody Rigidbody { get; set; }

        private bool _hasPlanetaryGravity;
        private bool _hasDied;

        public void Start()
        {
            // Invoked by name, so renaming Die silently breaks the timeout.
            Invoke("Die", LifeSpan);

            Rigidbody = GetComponent<Rigidbody>();
            _effectReceiver = GetComponent<CombatEffectReceiver>();
            _hasPlanetaryGravity = RunningModeSpecifics.Has(ERunningModeSpecific.PlanetaryGravity);

            AudioController.Play(MeteorSound, transform);
        }

        public void OnEnable()
        {
            // Fetched here because OnEnable runs before Start; OnDisable removes the same handler.
            HealthPool = GetComponent<HealthPool>();
            HealthPool.HasDied += HealthPool_HasDied;
        }

        public void OnDisable()
        {
            HealthPool.HasDied -= HealthPool_HasDied;
        }

        private void HealthPool_HasDied(object sender, System.EventArgs e)
        {
            Die();
        }

        public virtual void FixedUpdate()
        {
            if (Rigidbody != null && !Rigidbody.isKinematic)
            {
                if (_hasPlanetaryGravity)
                {
                    // Planetary gravity pulls toward the world origin along -position.normalized.
                    Rigidbody.velocity += NimbatusObject.Gravity * Time.fixedDeltaTime * -transform.position.normalized;
                }
                else
                {
                    Rigidbody.velocity += NimbatusObject.Gravity * Time.fixedDeltaTime * Vector3.down;
                }

                if (_effectReceiver.IsActive(ECombatEffect.Freeze))
                {
                    // Applied after gravity in every step, so a frozen meteor keeps only a tenth
                    // of its velocity per step.
                    Rigidbody.velocity *= 0.1f;
                }
            }
        }

        public void Die()
        {
            // Dies once: a hit, the timeout or a death in its last 2 s does nothing more.
            if (_hasDied)
            {
                return;
            }
            _hasDied = true;

            if (ExplosionParticleSystem != null)
            {
                var spawnEvent = Instantiate(ExplosionParticleSystem, transform.position, Quaternion.identity);
                spawnEvent.Play(true);
                Destroy(spawnEvent.gameObject, 2f);
            }
            // Going kinematic stops the FixedUpdate gravity, but Update keeps carving terrain
            // until the object is destroyed 2 s later.
            Rigidbody.isKinematic = true;
            GetComponent<Renderer>().enabled = false;
            Destroy(gameObject, 2f);
        }

        public void OnCollisionEnter(Collision collision)
        {
            if (_hasDied)
            {
                return;
            }

            // The radius is twice ImpactRadius (3 gives 6). Every collider found, the meteor's own
            // included, gets TakeDamage(50) if it has a receiver.
            var cols = Physics.OverlapSphere(transform.position, ImpactRadius * 2);
            foreach (var col in cols)
            {
                col.gameObject.SendMessage("TakeDamage", 50f, SendMessageOptions.DontRequireReceiver);
            }
            Die();
        }

        public void Update()
        {
            // Runs every frame, including the 2 s after death.
            TerrainModificationHelper.LerpRemoveTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain, transform.position, ImpactRadius, 100);
        }
    }
}
