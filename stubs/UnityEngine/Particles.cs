// Stand-in for the Unity engine's particle system: it keeps its settings and a list of live
// particles that move by their velocity and age out. A particle that touches a collider in the
// game's 2D plane (its depth is not compared) ends there, fills the system's collision events and
// sends OnParticleCollision to the system's object. Nothing is drawn. Written for this project.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        public Vector3 intersection;
        public Vector3 normal;
        public Vector3 velocity;
        public Component colliderComponent;
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
            public float startLifetime;
            public Color startColor;
        }

        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                constantMin = constant;
                constantMax = constant;
            }
        }

        public struct EmissionModule
        {
            internal ParticleSystem System;

            public bool enabled
            {
                get { return System._emissionEnabled; }
                set { System._emissionEnabled = value; }
            }

            /// <summary>Particles a second while playing.</summary>
            public MinMaxCurve rate
            {
                get { return System._rate; }
                set { System._rate = value; }
            }
        }

        private readonly List<Particle> _particles = new List<Particle>();
        internal readonly Dictionary<GameObject, List<ParticleCollisionEvent>> CollisionEvents = new Dictionary<GameObject, List<ParticleCollisionEvent>>();
        private bool _emissionEnabled = true;
        private MinMaxCurve _rate = new MinMaxCurve(10f);
        private float _toEmit;
        private bool _playing;

        public float startSpeed = 5f;
        public float startLifetime = 5f;
        public float gravityModifier;
        public float duration = 5f;
        public int maxParticles = 1000;
        public Color startColor = Color.white;
        public float time;
        public bool loop = true;
        public bool playOnAwake = true;
        private bool _started;

        public EmissionModule emission { get { return new EmissionModule { System = this }; } }
        public bool isPlaying { get { return _playing; } }
        public int particleCount { get { return _particles.Count; } }

        /// <summary>
        /// Plays only this system, unlike Unity, whose Play() with no argument also plays the child
        /// systems.
        /// </summary>
        public void Play() { _playing = _started = true; time = 0f; }

        public void Play(bool withChildren)
        {
            Play();
            if (withChildren) foreach (var child in GetComponentsInChildren<ParticleSystem>()) if (child != this) child.Play();
        }

        public void Stop() { _playing = false; _started = true; }

        public void Clear() { _particles.Clear(); }

        /// <summary>Emits particles along the system's up direction, as a cone of angle 0.</summary>
        public void Emit(int count)
        {
            for (var i = 0; i < count && _particles.Count < maxParticles; i++)
            {
                _particles.Add(new Particle { position = transform.position, velocity = transform.up * startSpeed, remainingLifetime = startLifetime, startLifetime = startLifetime, startColor = startColor });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            var count = Mathf.Min(particles.Length, _particles.Count);
            for (var i = 0; i < count; i++) particles[i] = _particles[i];
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _particles.Clear();
            _particles.AddRange(particles.Take(size));
        }

        public int GetSafeCollisionEventSize() { return CollisionEvents.Values.Select(l => l.Count).DefaultIfEmpty(0).Max(); }

        internal void Step(float dt, Dictionary<Rigidbody, Rigidbody> groups)
        {
            // It plays on awake unless its data says otherwise, or the game played or stopped it.
            if (!_started)
            {
                _started = true;
                _playing = playOnAwake;
            }
            if (_playing)
            {
                // time keeps growing past duration while the system loops, while in Unity it is
                // the playback position and goes back to zero at each loop.
                time += dt;
                if (_emissionEnabled)
                {
                    // Only constantMax sets the rate and constantMin is never read, while Unity
                    // picks values between the two when they differ.
                    _toEmit += _rate.constantMax * dt;
                    Emit((int)_toEmit);
                    _toEmit -= (int)_toEmit;
                }
                if (!loop && time >= duration) _playing = false;
            }
            for (var i = _particles.Count - 1; i >= 0; i--)
            {
                var p = _particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f)
                {
                    _particles.RemoveAt(i);
                    continue;
                }
                p.velocity += Physics.gravity * gravityModifier * dt;
                p.position += p.velocity * dt;
                _particles[i] = p;
            }
            Collide(groups);
        }

        /// <summary>The live particles that are inside a collider end there as collision events.</summary>
        private void Collide(Dictionary<Rigidbody, Rigidbody> groups)
        {
            // Every system collides here, and a particle that hits always ends; in Unity
            // collisions need the collision module, which is off by default, and particles bounce
            // off by default.
            CollisionEvents.Clear();
            if (_particles.Count == 0) return;
            var ownGroup = Physics.Group(GetComponentInParent<Rigidbody>(), groups);
            var min = _particles.Aggregate(_particles[0].position, (m, p) => Vector3.Min(m, p.position));
            var max = _particles.Aggregate(_particles[0].position, (m, p) => Vector3.Max(m, p.position));
            var centre = (min + max) * 0.5f;
            centre.z = 0f;
            var reach = new Vector2(max.x - min.x, max.y - min.y).magnitude * 0.5f;
            foreach (var collider in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !c.isTrigger))
            {
                var group = Physics.Group(collider.attachedRigidbody, groups);
                if ((group != null && group == ownGroup) || Physics.GetIgnoreLayerCollision(gameObject.layer, collider.gameObject.layer)) continue;
                if (((Vector2)collider.Center - (Vector2)centre).magnitude > reach + collider.Radius) continue;
                for (var i = _particles.Count - 1; i >= 0; i--)
                {
                    var p = _particles[i];
                    var inPlane = new Vector3(p.position.x, p.position.y, collider.Center.z);
                    if (collider.Distance(inPlane) > 0.05f) continue;
                    if (!CollisionEvents.TryGetValue(collider.gameObject, out var events)) CollisionEvents[collider.gameObject] = events = new List<ParticleCollisionEvent>();
                    events.Add(new ParticleCollisionEvent { intersection = inPlane, normal = -p.velocity.normalized, velocity = p.velocity, colliderComponent = collider });
                    _particles.RemoveAt(i);
                }
            }
            // The message goes only to the system's object, with the hit object as argument; Unity
            // also sends OnParticleCollision to the hit object, with the system's object as
            // argument.
            foreach (var hit in CollisionEvents.Keys.ToList()) gameObject.SendMessage("OnParticleCollision", hit, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static class ParticlePhysicsExtensions
    {
        /// <summary>The collisions of the last physics step with the object.</summary>
        public static int GetCollisionEvents(ParticleSystem ps, GameObject go, ParticleCollisionEvent[] collisionEvents)
        {
            if (!ps.CollisionEvents.TryGetValue(go, out var events)) return 0;
            var count = Mathf.Min(events.Count, collisionEvents.Length);
            for (var i = 0; i < count; i++) collisionEvents[i] = events[i];
            return count;
        }
    }
}
