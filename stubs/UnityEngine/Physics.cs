// Stand-in for the Unity engine's physics: Rigidbody keeps velocity and moves its object by it
// each fixed step; AddForce changes velocity; bodies joined by joints move as one. Colliders
// have a shape and a size, and Raycast, OverlapSphere and CheckSphere test them geometrically.
// Collisions and triggers are not detected: the host sends OnCollisionEnter/OnTriggerEnter.
// Written for this project.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        public RigidbodyConstraints constraints;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += mode == ForceMode.Force ? torque / mass * Time.fixedDeltaTime : mode == ForceMode.Impulse ? torque / mass : torque;
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var away = position - explosionPosition;
            var distance = away.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            var falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(away.normalized * explosionForce * falloff, mode);
        }

        public void MovePosition(Vector3 target) { position = target; }

        public void MoveRotation(Quaternion target) { rotation = target; }

        public void WakeUp() { }

        public void Sleep() { velocity = angularVelocity = Vector3.zero; }

        /// <summary>Gravity and drag of one fixed step.</summary>
        internal void Accelerate(float dt)
        {
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
        }

        /// <summary>The move by the velocities.</summary>
        internal void Move(float dt)
        {
            transform.position += velocity * dt;
            if (!freezeRotation && angularVelocity.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * dt, angularVelocity) * transform.rotation;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>The distance from the point to the collider's surface; negative inside.</summary>
        internal virtual float Distance(Vector3 point) { return (point - transform.position).magnitude; }

        public Vector3 ClosestPoint(Vector3 point)
        {
            var d = Distance(point);
            return d <= 0f ? point : point + (transform.position - point).normalized * d;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal override float Distance(Vector3 point)
        {
            var scale = transform.lossyScale;
            var r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            return (point - transform.TransformPoint(center)).magnitude - r;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal override float Distance(Vector3 point)
        {
            var local = transform.InverseTransformPoint(point) - center;
            var half = size * 0.5f;
            var outside = new Vector3(Mathf.Max(Mathf.Abs(local.x) - half.x, 0f), Mathf.Max(Mathf.Abs(local.y) - half.y, 0f), Mathf.Max(Mathf.Abs(local.z) - half.z, 0f));
            var scale = transform.lossyScale;
            var world = Vector3.Scale(outside, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z))).magnitude;
            if (world > 0f) return world;
            return -Mathf.Min(half.x - Mathf.Abs(local.x), Mathf.Min(half.y - Mathf.Abs(local.y), half.z - Mathf.Abs(local.z)));
        }
    }

    public class CapsuleCollider : SphereCollider
    {
        public float height = 2f;
    }

    public class MeshCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    /// <summary>What OnCollisionEnter receives; the host fills it in.</summary>
    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
        public Vector3 relativeVelocity;
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Colliders(layerMask).Where(c => c.Distance(position) <= radius).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Any(c => c.Distance(position) <= radius);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            var dir = direction.normalized;
            var limit = float.IsInfinity(maxDistance) ? 10000f : maxDistance;
            foreach (var collider in Colliders(layerMask).Where(c => !c.isTrigger))
            {
                // Sphere tracing: steps by the distance to the surface until it is reached.
                var travelled = 0f;
                for (var i = 0; i < 256 && travelled <= limit; i++)
                {
                    var point = origin + dir * travelled;
                    var distance = collider.Distance(point);
                    if (distance <= 0.001f)
                    {
                        hits.Add(new RaycastHit { point = point, distance = travelled, collider = collider, normal = (point - collider.transform.position).normalized });
                        break;
                    }
                    travelled += distance;
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(origin, direction, maxDistance, layerMask).Length > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }

        /// <summary>
        /// One fixed step. Bodies joined by joints move as one: they share the mass-weighted mean
        /// velocity, and a group that holds a kinematic body stays where it is. A body moves itself
        /// unless a body of its group above it in the hierarchy carries it.
        /// </summary>
        internal static void Step()
        {
            var dt = Time.fixedDeltaTime;
            var bodies = Object.FindObjectsOfType<Rigidbody>();
            var group = bodies.ToDictionary(b => b, b => b);
            Rigidbody Find(Rigidbody b) { while (group[b] != b) b = group[b]; return b; }
            foreach (var joint in Object.FindObjectsOfType<Joint>())
            {
                var own = joint.GetComponent<Rigidbody>();
                if (own != null && joint.connectedBody != null && group.ContainsKey(own) && group.ContainsKey(joint.connectedBody))
                {
                    group[Find(own)] = Find(joint.connectedBody);
                }
            }
            foreach (var body in bodies.Where(b => !b.isKinematic)) body.Accelerate(dt);
            foreach (var members in bodies.GroupBy(Find).Select(g => g.ToList()))
            {
                if (members.Count < 2) continue;
                var pinned = members.Any(b => b.isKinematic);
                var mass = members.Sum(b => b.mass);
                var velocity = pinned ? Vector3.zero : members.Aggregate(Vector3.zero, (sum, b) => sum + b.velocity * b.mass) / mass;
                foreach (var body in members) body.velocity = velocity;
            }
            foreach (var body in bodies.Where(b => !b.isKinematic))
            {
                var root = Find(body);
                var carried = false;
                for (var t = body.transform.parent; t != null && !carried; t = t.parent)
                {
                    var above = t.GetComponent<Rigidbody>();
                    carried = above != null && Find(above) == root;
                }
                if (!carried) body.Move(dt);
            }
            foreach (var system in Object.FindObjectsOfType<ParticleSystem>()) system.Step(dt);
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public float breakForce = Mathf.Infinity;
        public float breakTorque = Mathf.Infinity;
        public Vector3 anchor;
        public Vector3 connectedAnchor;
        public Vector3 axis = Vector3.right;
        public bool enableCollision;
        public bool enablePreprocessing = true;
    }

    public class FixedJoint : Joint { }

    public struct JointLimits
    {
        public float min;
        public float max;
    }

    public struct JointMotor
    {
        public float targetVelocity;
        public float force;
        public bool freeSpin;
    }

    public class HingeJoint : Joint
    {
        public bool useLimits;
        public JointLimits limits;
        public bool useMotor;
        public JointMotor motor;
    }
}
