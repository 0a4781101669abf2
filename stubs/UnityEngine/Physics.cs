// Stand-in for the Unity engine's physics: Rigidbody keeps velocity and moves its object by it
// each fixed step; AddForce changes velocity; bodies joined by joints move as one. Colliders
// have a shape and a size, and Raycast, OverlapSphere and CheckSphere test them geometrically.
// After the bodies move, the colliders that touch get the collision and trigger messages, and a
// body does not move into a solid collider. Written for this project; there is no solver of
// rotations, friction or bounce.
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
                // The velocity changes at once, and on a kinematic body too; Unity gathers forces
                // for the next physics step and ignores them on a kinematic body.
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Torque is divided by mass, not by the inertia tensor that Unity uses. Acceleration
            // mode falls to the last branch and adds the torque without the step time that Unity
            // applies.
            angularVelocity += mode == ForceMode.Force ? torque / mass * Time.fixedDeltaTime : mode == ForceMode.Impulse ? torque / mass : torque;
        }

        /// <summary>
        /// upwardsModifier is never read; Unity uses it to lift the push by moving the explosion
        /// point down.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var away = position - explosionPosition;
            var distance = away.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            var falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(away.normalized * explosionForce * falloff, mode);
        }

        /// <summary>
        /// Sets the position at once; Unity moves the body there during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 target) { position = target; }

        public void MoveRotation(Quaternion target) { rotation = target; }

        /// <summary>
        /// Does nothing, since bodies never sleep in this stub, unlike Unity.
        /// </summary>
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
            // Of the constraints only FreezePositionZ is kept, and rotation follows freezeRotation
            // alone, so FreezeRotationX, FreezeRotationY, FreezeRotation and FreezeAll do not stop
            // turning as they do in Unity.
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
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

        /// <summary>The centre of the shape in the world.</summary>
        internal virtual Vector3 Center { get { return transform.position; } }

        /// <summary>The radius of a sphere about the centre that holds the shape.</summary>
        internal virtual float Radius { get { return 0f; } }

        /// <summary>How far the shape reaches from its centre along the direction.</summary>
        internal virtual float Extent(Vector3 direction) { return Radius; }

        /// <summary>The point of the shape nearest the point; the point itself inside.</summary>
        internal virtual Vector3 Closest(Vector3 point) { return transform.position; }

        /// <summary>The way out of the shape, for a point inside it.</summary>
        internal virtual Vector3 OutwardNormal(Vector3 inside) { return (inside - Center).normalized; }

        public Vector3 ClosestPoint(Vector3 point) { return Closest(point); }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal override float Distance(Vector3 point) { return (point - Center).magnitude - Radius; }

        internal override Vector3 Center { get { return transform.TransformPoint(center); } }

        internal override float Radius
        {
            get
            {
                var scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            }
        }

        internal override Vector3 Closest(Vector3 point)
        {
            var away = point - Center;
            return away.magnitude <= Radius ? point : Center + away.normalized * Radius;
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

        internal override Vector3 Center { get { return transform.TransformPoint(center); } }

        internal override float Radius { get { return Vector3.Scale(size, transform.lossyScale).magnitude * 0.5f; } }

        /// <summary>The half sizes along the box's own axes, in the world.</summary>
        private Vector3[] HalfAxes()
        {
            var scale = transform.lossyScale;
            return new[]
            {
                transform.right * (size.x * 0.5f * Mathf.Abs(scale.x)), transform.up * (size.y * 0.5f * Mathf.Abs(scale.y)),
                transform.forward * (size.z * 0.5f * Mathf.Abs(scale.z))
            };
        }

        internal override float Extent(Vector3 direction) { return HalfAxes().Sum(axis => Mathf.Abs(Vector3.Dot(axis, direction))); }

        internal override Vector3 Closest(Vector3 point)
        {
            var local = transform.InverseTransformPoint(point) - center;
            var half = size * 0.5f;
            local = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            return transform.TransformPoint(local + center);
        }

        /// <summary>Out through the nearest face.</summary>
        internal override Vector3 OutwardNormal(Vector3 inside)
        {
            var offset = inside - Center;
            var best = Vector3.up;
            var least = float.MaxValue;
            foreach (var axis in HalfAxes())
            {
                var length = axis.magnitude;
                if (length <= 0f) continue;
                var along = Vector3.Dot(offset, axis / length);
                if (length - Mathf.Abs(along) < least)
                {
                    least = length - Mathf.Abs(along);
                    best = axis / length * (along < 0f ? -1f : 1f);
                }
            }
            return best;
        }
    }

    public class CapsuleCollider : SphereCollider
    {
        public float height = 2f;

        /// <summary>
        /// A capsule here is a sphere whose radius is the larger of radius and half the height
        /// (scaled by y), so it reaches as far sideways as along its length, unlike Unity's capsule
        /// shape.
        /// </summary>
        internal override float Radius { get { return Mathf.Max(base.Radius, height * 0.5f * Mathf.Abs(transform.lossyScale.y)); } }
    }

    /// <summary>A collider of the mesh's triangles; their winding gives the outside.</summary>
    public class MeshCollider : Collider
    {
        private Mesh _mesh;
        private Vector3[] _world = new Vector3[0];
        private Vector3 _center;
        private float _radius;
        private (Vector3, Quaternion, Vector3) _placed;

        public Mesh sharedMesh
        {
            get { return _mesh; }
            set { _mesh = value; _placed = default((Vector3, Quaternion, Vector3)); }
        }

        /// <summary>The mesh's vertices in the world, made again when the mesh or the object moved.</summary>
        private Vector3[] World()
        {
            var placed = (transform.position, transform.rotation, transform.lossyScale);
            if (_mesh != null && (placed != _placed || _mesh.Version != _version))
            {
                _placed = placed;
                _version = _mesh.Version;
                _world = _mesh.vertices.Select(v => transform.TransformPoint(v)).ToArray();
                _center = _world.Length == 0 ? transform.position : _world.Aggregate(Vector3.zero, (sum, v) => sum + v) / _world.Length;
                _radius = _world.Select(v => (v - _center).magnitude).DefaultIfEmpty(0f).Max();
            }
            return _world;
        }

        private int _version = -1;

        internal override Vector3 Center { get { World(); return _center; } }

        internal override float Radius { get { World(); return _radius; } }

        internal override float Extent(Vector3 direction) { return 0f; }

        internal bool IsEmpty { get { return _mesh == null || _mesh.triangles.Length < 3; } }

        internal override float Distance(Vector3 point) { return IsEmpty ? float.MaxValue : (Closest(point) - point).magnitude; }

        internal override Vector3 Closest(Vector3 point) { return Nearest(point, out _); }

        /// <summary>The nearest point of the triangles, and the outward normal of its triangle.</summary>
        internal Vector3 Nearest(Vector3 point, out Vector3 normal)
        {
            var world = World();
            var triangles = _mesh == null ? new int[0] : _mesh.triangles;
            var best = transform.position;
            var least = float.MaxValue;
            normal = Vector3.up;
            for (var i = 0; i + 2 < triangles.Length; i += 3)
            {
                var a = world[triangles[i]];
                var b = world[triangles[i + 1]];
                var c = world[triangles[i + 2]];
                var nearest = NearestOnTriangle(point, a, b, c);
                var distance = (nearest - point).sqrMagnitude;
                if (distance < least)
                {
                    least = distance;
                    best = nearest;
                    normal = Vector3.Cross(b - a, c - a).normalized;
                }
            }
            return best;
        }

        private static Vector3 NearestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            var ab = b - a;
            var ac = c - a;
            var ap = p - a;
            float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
            if (d1 <= 0f && d2 <= 0f) return a;
            var bp = p - b;
            float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
            if (d3 >= 0f && d4 <= d3) return b;
            var vc = d1 * d4 - d3 * d2;
            if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
            var cp = p - c;
            float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
            if (d6 >= 0f && d5 <= d6) return c;
            var vb = d5 * d2 - d1 * d6;
            if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
            var va = d3 * d6 - d5 * d4;
            if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f) return b + (c - b) * ((d4 - d3) / (d4 - d3 + (d5 - d6)));
            var denominator = 1f / (va + vb + vc);
            return a + ab * (vb * denominator) + ac * (vc * denominator);
        }
    }

    /// <summary>Vertices and triangles, for a MeshCollider; nothing is drawn.</summary>
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private int[] _triangles = new int[0];
        internal int Version;

        public Vector3[] vertices
        {
            get { return _vertices; }
            set { _vertices = value; Version++; }
        }

        public int[] triangles
        {
            get { return _triangles; }
            set { _triangles = value; Version++; }
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _triangles = new int[0];
            Version++;
        }

        /// <summary>
        /// Does nothing, since this stub keeps no bounds, while Unity recomputes the mesh's bounds
        /// from its vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    /// <summary>What OnCollisionEnter and OnCollisionStay receive.</summary>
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
            return Colliders(layerMask).Where(c => Within(c, position, radius)).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Any(c => Within(c, position, radius));
        }

        /// <summary>Whether the collider reaches within the radius of the point; its bounding sphere first.</summary>
        private static bool Within(Collider collider, Vector3 position, float radius)
        {
            var reach = collider.Radius + radius;
            return (collider.Center - position).sqrMagnitude <= reach * reach && collider.Distance(position) <= radius;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            var dir = direction.normalized;
            // An infinite ray is cut at 10000, and a hit that needs more than 256 steps is missed;
            // Unity has neither limit.
            var limit = float.IsInfinity(maxDistance) ? 10000f : maxDistance;
            // Triggers are skipped, while Unity's raycasts hit triggers by default
            // (Physics.queriesHitTriggers).
            foreach (var collider in Colliders(layerMask).Where(c => !c.isTrigger))
            {
                // Sphere tracing: steps by the distance to the surface until it is reached.
                var travelled = 0f;
                for (var i = 0; i < 256 && travelled <= limit; i++)
                {
                    var point = origin + dir * travelled;
                    var distance = collider.Distance(point);
                    // A ray that starts inside a collider hits it at distance zero here; Unity
                    // does not report colliders that hold the ray's origin.
                    if (distance <= 0.001f)
                    {
                        // The normal points from the collider's transform position to the hit
                        // point and not out of the surface as in Unity, so on a box face away from
                        // its centre line the two differ.
                        hits.Add(new RaycastHit { point = point, distance = travelled, collider = collider, normal = (point - collider.transform.position).normalized });
                        break;
                    }
                    travelled += distance;
                }
            }
            // Hits come sorted nearest first, so Raycast gives the nearest; Unity returns
            // RaycastAll hits in no set order.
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

        private static readonly HashSet<(Collider, Collider)> IgnoredPairs = new HashSet<(Collider, Collider)>();
        private static readonly HashSet<(int, int)> IgnoredLayers = new HashSet<(int, int)>();

        /// <summary>The pairs that touched in the last step, each with whether it is a trigger pair.</summary>
        private static Dictionary<(Collider, Collider), bool> _touching = new Dictionary<(Collider, Collider), bool>();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                IgnoredPairs.Add((collider1, collider2));
                IgnoredPairs.Add((collider2, collider1));
            }
            else
            {
                IgnoredPairs.Remove((collider1, collider2));
                IgnoredPairs.Remove((collider2, collider1));
            }
        }

        /// <summary>A project setting: colliders of the two layers pass through each other.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                IgnoredLayers.Add((layer1, layer2));
                IgnoredLayers.Add((layer2, layer1));
            }
            else
            {
                IgnoredLayers.Remove((layer1, layer2));
                IgnoredLayers.Remove((layer2, layer1));
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return IgnoredLayers.Contains((layer1, layer2)); }

        /// <summary>A new scene's objects start with no contacts.</summary>
        internal static void Reset()
        {
            IgnoredPairs.Clear();
            _touching.Clear();
        }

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
                // A joint without a connected body does nothing here; in Unity it holds its body
                // to a fixed point in the world.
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
            var movers = new List<Rigidbody>();
            foreach (var body in bodies)
            {
                var root = Find(body);
                var carried = false;
                for (var t = body.transform.parent; t != null && !carried; t = t.parent)
                {
                    var above = t.GetComponent<Rigidbody>();
                    carried = above != null && Find(above) == root;
                }
                if (carried) continue;
                movers.Add(body);
                if (!body.isKinematic) body.Move(dt);
            }
            var groups = bodies.ToDictionary(b => b, Find);
            Contacts(groups, movers);
            // Particles are stepped here, with the fixed step; Unity simulates them each frame.
            foreach (var system in Object.FindObjectsOfType<ParticleSystem>()) system.Step(dt, groups);
        }

        /// <summary>The group of the collider's body, or null for a collider without one.</summary>
        private static Rigidbody Group(Collider collider, Dictionary<Rigidbody, Rigidbody> groups)
        {
            return Group(collider.attachedRigidbody, groups);
        }

        /// <summary>The group that the body moves with, or null for no body.</summary>
        internal static Rigidbody Group(Rigidbody body, Dictionary<Rigidbody, Rigidbody> groups)
        {
            return body != null && groups.TryGetValue(body, out var root) ? root : body;
        }

        /// <summary>Whether the two may touch: one has a body, they are not of one body, pair or ignored layers.</summary>
        internal static bool MayTouch(Collider a, Collider b, Rigidbody groupA, Rigidbody groupB)
        {
            return (groupA != null || groupB != null) && groupA != groupB && !IgnoredPairs.Contains((a, b))
                   && !IgnoredLayers.Contains((a.gameObject.layer, b.gameObject.layer));
        }

        /// <summary>
        /// Finds the pairs of colliders that touch, keeps the solid ones apart and sends the
        /// collision and trigger messages, as Unity does after its physics step.
        /// </summary>
        private static void Contacts(Dictionary<Rigidbody, Rigidbody> groups, List<Rigidbody> movers)
        {
            var colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            var centers = colliders.Select(c => c.Center).ToArray();
            var radii = colliders.Select(c => c.Radius).ToArray();
            var owners = colliders.Select(c => Group(c, groups)).ToArray();
            var moving = groups.Values.Distinct().ToDictionary(g => g, g => !groups.Any(m => m.Value == g && m.Key.isKinematic));
            bool Moves(Rigidbody group) { return group != null && moving.TryGetValue(group, out var moves) && moves; }
            var touching = new Dictionary<(Collider, Collider), bool>();
            var messages = new List<System.Action>();
            for (var i = 0; i < colliders.Length; i++)
            {
                for (var j = i + 1; j < colliders.Length; j++)
                {
                    var reach = radii[i] + radii[j] + 0.01f;
                    if ((centers[i] - centers[j]).sqrMagnitude > reach * reach) continue;
                    var a = colliders[i];
                    var b = colliders[j];
                    // Colliders of jointed bodies never touch, whatever Joint.enableCollision
                    // says; in Unity that flag decides whether connected bodies collide.
                    if (!MayTouch(a, b, owners[i], owners[j])) continue;
                    var trigger = a.isTrigger || b.isTrigger;
                    // Solid colliders meet only where a body moves by the physics.
                    if (!trigger && !Moves(owners[i]) && !Moves(owners[j])) continue;
                    // The point of the surface nearest the other shape's centre, and the normal from
                    // the surface towards that shape.
                    var surfaceFirst = a is MeshCollider || a is BoxCollider && !(b is MeshCollider);
                    var surface = surfaceFirst ? a : b;
                    var shape = surfaceFirst ? b : a;
                    // A trigger needs an overlap; solid colliders that rest on each other keep touching.
                    if (!Touch(surface, shape, out var point, out var normal, out var depth) || trigger && depth <= 0f) continue;
                    var key = (a, b);
                    touching[key] = trigger;
                    var entered = !_touching.ContainsKey(key);
                    if (trigger)
                    {
                        var name = entered ? "OnTriggerEnter" : "OnTriggerStay";
                        messages.Add(() => Send(a, name, b));
                        messages.Add(() => Send(b, name, a));
                        continue;
                    }
                    var velocityA = a.attachedRigidbody != null ? a.attachedRigidbody.velocity : Vector3.zero;
                    var velocityB = b.attachedRigidbody != null ? b.attachedRigidbody.velocity : Vector3.zero;
                    var normalA = surface == a ? -normal : normal;
                    var shapeMoves = Moves(surfaceFirst ? owners[j] : owners[i]);
                    var surfaceMoves = Moves(surfaceFirst ? owners[i] : owners[j]);
                    var share = shapeMoves && surfaceMoves ? 0.5f : 1f;
                    if (shapeMoves) Push(surfaceFirst ? owners[j] : owners[i], normal, Mathf.Max(depth, 0f) * share, groups, movers);
                    if (surfaceMoves) Push(surfaceFirst ? owners[i] : owners[j], -normal, Mathf.Max(depth, 0f) * share, groups, movers);
                    var collisionName = entered ? "OnCollisionEnter" : "OnCollisionStay";
                    // Each collision carries one contact point, while Unity can report several.
                    var forA = new Collision { collider = b, relativeVelocity = velocityB - velocityA, contacts = new[] { new ContactPoint { point = point, normal = normalA, thisCollider = a, otherCollider = b } } };
                    var forB = new Collision { collider = a, relativeVelocity = velocityA - velocityB, contacts = new[] { new ContactPoint { point = point, normal = -normalA, thisCollider = b, otherCollider = a } } };
                    messages.Add(() => Send(a, collisionName, forA));
                    messages.Add(() => Send(b, collisionName, forB));
                }
            }
            // Only trigger pairs get an exit message, so OnCollisionExit is never sent, though
            // Unity sends it when solid colliders part.
            foreach (var pair in _touching.Where(p => p.Value && !touching.ContainsKey(p.Key)))
            {
                var a = pair.Key.Item1;
                var b = pair.Key.Item2;
                if (a == null || b == null) continue;
                messages.Add(() => Send(a, "OnTriggerExit", b));
                messages.Add(() => Send(b, "OnTriggerExit", a));
            }
            _touching = touching;
            foreach (var message in messages) message();
        }

        /// <summary>
        /// Whether the shape reaches the surface: the point of the surface nearest the shape's
        /// centre, the normal out of the surface there, and how deep the shape is in it.
        /// </summary>
        internal static bool Touch(Collider surface, Collider shape, out Vector3 point, out Vector3 normal, out float depth)
        {
            var center = shape.Center;
            float distance;
            if (surface is MeshCollider mesh)
            {
                if (mesh.IsEmpty)
                {
                    point = normal = Vector3.zero;
                    depth = 0f;
                    return false;
                }
                point = mesh.Nearest(center, out var face);
                var offset = center - point;
                distance = offset.magnitude;
                // Behind the triangle the centre is inside the solid.
                if (Vector3.Dot(offset, face) < 0f)
                {
                    normal = face;
                    distance = -distance;
                }
                else
                {
                    normal = distance > 1E-05f ? offset / distance : face;
                }
            }
            else
            {
                point = surface.Closest(center);
                var offset = center - point;
                distance = offset.magnitude;
                if (distance > 1E-05f)
                {
                    normal = offset / distance;
                }
                else
                {
                    normal = surface.OutwardNormal(center);
                    distance = surface.Distance(center);
                    point = center - normal * distance;
                }
            }
            depth = shape.Extent(normal) - distance;
            return depth > -0.01f;
        }

        /// <summary>Moves the group out of what it touches and stops its motion into it.</summary>
        private static void Push(Rigidbody group, Vector3 direction, float distance, Dictionary<Rigidbody, Rigidbody> groups, List<Rigidbody> movers)
        {
            foreach (var body in groups.Where(g => g.Value == group).Select(g => g.Key))
            {
                // A body held in its plane is pushed only within it.
                var push = (body.constraints & RigidbodyConstraints.FreezePositionZ) != 0 ? new Vector3(direction.x, direction.y, 0f) : direction;
                var into = Vector3.Dot(body.velocity, push);
                if (into < 0f) body.velocity -= push * into;
                if (movers.Contains(body)) body.transform.position += push * distance;
            }
        }

        /// <summary>To the components of the collider's object and of its body's object, if that is another.</summary>
        private static void Send(Collider collider, string message, object value)
        {
            if (collider == null) return;
            collider.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            var body = collider.attachedRigidbody;
            if (body != null && body.gameObject != collider.gameObject) body.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        /// <summary>
        /// breakForce and breakTorque are never read, so no joint breaks, unlike Unity.
        /// </summary>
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

    /// <summary>
    /// Like every joint here, a hinge welds its bodies together: limits and motor are never read
    /// and nothing turns about the axis, unlike Unity's hinge.
    /// </summary>
    public class HingeJoint : Joint
    {
        public bool useLimits;
        public JointLimits limits;
        public bool useMotor;
        public JointMotor motor;
    }
}
