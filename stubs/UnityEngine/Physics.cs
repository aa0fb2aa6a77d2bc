// Stand-in for Unity's 3D physics: a plain one, not an engine. Bodies that no joint chain ties to
// a fixed anchor fall under gravity, move by their velocity and stop on the solid colliders they
// land on; forces and torques gathered between steps act at the next step; bodies turn by their
// angular velocity; a FixedJoint carries its body with the connected one; every collider is its
// world box (axis-aligned around its rotated shape); contacts and trigger overlaps reach the code
// as Unity's messages; the queries answer from the same boxes. Contacts give no torque.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Engine.FixedStep runs Step once per fixed step. Step first works out which bodies a joint
    /// chain pins, then applies each body's gathered AddForce and AddTorque changes. It turns and
    /// moves the free bodies axis by axis against the solid boxes, then sets each FixedJoint body
    /// after its connected body. Last, it compares this step's overlapping pairs with the previous
    /// step's to send enter, stay and exit messages. The contact table, the ignore sets and each
    /// joint's pin carry over between steps, and the queries read the same live colliders and boxes
    /// as the step.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126,
    }

    public class PhysicMaterial : Object { public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness; }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        internal Vector3? _moveTo;
        /// <summary>Velocity and angular velocity changes gathered by AddForce/AddTorque until the next step.</summary>
        internal Vector3 _dv, _dw;
        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 position) => _moveTo = position;
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) _dv += Change(force, mode, Vector3.one * mass);
        }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // The inertia of a solid box the size of the body's colliders (a unit box without any).
            var own = GetComponentsInChildren<Collider>().Where(c => c.Live && c.attachedRigidbody == this).Select(c => c.WorldBox).ToList();
            var s = own.Count == 0 ? Vector3.one : own.Select(b => b.max).Aggregate(Vector3.Max) - own.Select(b => b.min).Aggregate(Vector3.Min);
            var i = new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (mass / 12);
            _dw += Change(torque, mode, i);
        }
        /// <summary>The change of velocity that a force or torque makes in one step, given the mass or inertia.</summary>
        static Vector3 Change(Vector3 f, ForceMode mode, Vector3 inertia)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) f = new Vector3(f.x / Math.Max(inertia.x, 1e-6f), f.y / Math.Max(inertia.y, 1e-6f), f.z / Math.Max(inertia.z, 1e-6f));
            return mode == ForceMode.Force || mode == ForceMode.Acceleration ? f * Time.fixedDeltaTime : f;
        }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        public void AddExplosionForce(float force, Vector3 explosionPosition, float radius)
        {
            var d = position - explosionPosition;
            if (radius > 0 && d.magnitude > radius) return;
            // The push is applied as an impulse, whereas Unity's AddExplosionForce uses
            // ForceMode.Force unless a mode is passed. For example, force 10 at half the radius
            // adds a velocity change of 5 divided by mass in this stub, not that amount times the
            // fixed time step.
            AddForce(d.normalized * force * (radius > 0 ? 1 - d.magnitude / radius : 1), ForceMode.Impulse);
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isTrigger;
        [SerializeField] PhysicMaterial _material;
        bool _ownMaterial;
        /// <summary>The collider's own copy of its material, made on first use, as Unity's getter hands it out.</summary>
        public PhysicMaterial material
        {
            get
            {
                if (!_ownMaterial) { _material = _material == null ? new PhysicMaterial() : Instantiate(_material); _ownMaterial = true; }
                return _material;
            }
            set { _material = value; _ownMaterial = false; }
        }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>() is Rigidbody r && r ? r : null;
        internal bool Live => !_destroyed && _enabled && gameObject.activeInHierarchy;
        /// <summary>Half size and centre in local space.</summary>
        internal virtual (Vector3 center, Vector3 half) Local => (Vector3.zero, Vector3.one * 0.5f);
        internal Bounds WorldBox
        {
            get
            {
                var (c, h) = Local;
                var t = transform; var s = t.lossyScale; var r = t.rotation;
                h = new Vector3(Math.Abs(h.x * s.x), Math.Abs(h.y * s.y), Math.Abs(h.z * s.z));
                return new Bounds(t.TransformPoint(c), Physics.Aabb(h, r) * 2);
            }
        }
        public Bounds bounds => WorldBox;
        public Vector3 ClosestPoint(Vector3 position)
        {
            var b = WorldBox;
            return Vector3.Max(b.min, Vector3.Min(b.max, position));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override (Vector3, Vector3) Local => (center, size * 0.5f);
    }
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override (Vector3, Vector3) Local => (center, Vector3.one * radius);
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public bool autoConfigureConnectedAnchor = true;
        public Vector3 connectedAnchor;
        public float connectedMassScale = 1;
        /// <summary>The connected body that a FixedJoint holds this one to, and where, in that body's frame.</summary>
        internal Rigidbody _pinnedTo;
        internal Vector3 _pinPosition;
        internal Quaternion _pinRotation;
    }
    public class FixedJoint : Joint { }
    /// <summary>
    /// useLimits has no effect here. A HingeJoint, like any joint, only links its body into the
    /// chain that Held pins in place, so the body keeps its position and still turns about every
    /// axis. Unity's hinge lets the body swing, and turn only about the hinge axis.
    /// </summary>
    public class HingeJoint : Joint
    {
        public bool useLimits;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; set; }
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static bool queriesHitTriggers = true;
        const float Touch = 0.02f;

        static readonly HashSet<(int, int)> _ignoredLayers = new HashSet<(int, int)>();
        static readonly HashSet<(Collider, Collider)> _ignored = new HashSet<(Collider, Collider)>();
        static Dictionary<(Collider, Collider), bool> _contacts = new Dictionary<(Collider, Collider), bool>();

        static Physics()
        {
            Engine.FixedStep += Step;
            Engine.ResetHooks += () => { _ignored.Clear(); _contacts.Clear(); };
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { _ignoredLayers.Add((layer1, layer2)); _ignoredLayers.Add((layer2, layer1)); }
            else { _ignoredLayers.Remove((layer1, layer2)); _ignoredLayers.Remove((layer2, layer1)); }
        }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { _ignored.Add((a, b)); _ignored.Add((b, a)); }
            else { _ignored.Remove((a, b)); _ignored.Remove((b, a)); }
        }

        static List<Collider> Colliders() => Engine.AllComponents().OfType<Collider>().Where(c => c.Live).ToList();

        static bool Pairs(Collider a, Collider b)
        {
            if (_ignored.Contains((a, b)) || _ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) return false;
            var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
            return ra == null || ra != rb;
        }

        static bool Overlap(Bounds a, Bounds b, float slack = 0)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x + slack && bmin.x <= amax.x + slack && amin.y <= bmax.y + slack && bmin.y <= amax.y + slack && amin.z <= bmax.z + slack && bmin.z <= amax.z + slack;
        }

        // ------------------------------------------------------------- simulation
        /// <summary>Bodies held in place: those joined, through any chain of joints, to the world or to a kinematic body.</summary>
        static HashSet<Rigidbody> Held(List<Rigidbody> bodies)
        {
            var joints = Engine.AllComponents().OfType<Joint>().ToList();
            var links = new Dictionary<Rigidbody, List<Rigidbody>>();
            var held = new HashSet<Rigidbody>(bodies.Where(b => b.isKinematic));
            foreach (var j in joints)
            {
                var a = j.GetComponent<Rigidbody>();
                if (a == null) continue;
                var b = j.connectedBody;
                if (b == null || !b.gameObject.activeInHierarchy) { held.Add(a); continue; }
                if (!links.TryGetValue(a, out var la)) links[a] = la = new List<Rigidbody>();
                if (!links.TryGetValue(b, out var lb)) links[b] = lb = new List<Rigidbody>();
                la.Add(b); lb.Add(a);
            }
            var queue = new Queue<Rigidbody>(held);
            while (queue.Count > 0)
                if (links.TryGetValue(queue.Dequeue(), out var next))
                    foreach (var n in next) if (held.Add(n)) queue.Enqueue(n);
            return held;
        }

        static void Step()
        {
            var dt = Time.fixedDeltaTime;
            var bodies = Engine.AllComponents().OfType<Rigidbody>().ToList();
            var held = Held(bodies);
            var colliders = Colliders();
            var welds = Engine.AllComponents().OfType<FixedJoint>().Select(j => (body: j.GetComponent<Rigidbody>(), joint: j))
                .Where(w => w.joint.connectedBody != null && w.joint.connectedBody.gameObject.activeInHierarchy && w.body != null && !w.body.isKinematic).ToList();
            var followers = new HashSet<Rigidbody>(welds.Select(w => w.body));
            foreach (var body in bodies)
            {
                var (dv, dw) = (body._dv, body._dw);
                body._dv = body._dw = Vector3.zero;
                if (body._moveTo is Vector3 to) { body.transform.position = to; body._moveTo = null; if (body.isKinematic) continue; }
                if (followers.Contains(body)) continue;
                var carried = HasFreeAncestor(body, held);
                if (!body.isKinematic && !carried) Turn(body, body.angularVelocity + dw, dt);
                if (held.Contains(body)) { if (!body.isKinematic) body.velocity = Vector3.zero; continue; }
                if (carried) continue;
                body.velocity += dv;
                if (body.useGravity) body.velocity += gravity * dt;
                if (body.drag > 0) body.velocity *= 1 / (1 + body.drag * dt);
                var c = body.constraints;
                var v = body.velocity;
                if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                body.velocity = v;
                Move(body, v * dt, colliders);
            }
            foreach (var (weldedBody, joint) in welds) Follow(weldedBody, joint);
            Contacts(colliders);
        }

        /// <summary>Unity's default Rigidbody.maxAngularVelocity, in radians per second.</summary>
        const float MaxAngularVelocity = 7;

        /// <summary>Turns a body by its angular velocity (frozen axes excepted, angular drag and Unity's speed limit applied).</summary>
        static void Turn(Rigidbody body, Vector3 w, float dt)
        {
            var c = body.constraints;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            w *= 1 / (1 + body.angularDrag * dt);
            if (w.magnitude > MaxAngularVelocity) w = w.normalized * MaxAngularVelocity;
            body.angularVelocity = w;
            if (w.sqrMagnitude > 0) body.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * body.transform.rotation;
        }

        /// <summary>Keeps a FixedJoint's body where it was, in the connected body's frame, when the joint first held it.</summary>
        static void Follow(Rigidbody body, Joint joint)
        {
            var to = joint.connectedBody.transform;
            if (joint._pinnedTo != joint.connectedBody)
            {
                joint._pinnedTo = joint.connectedBody;
                joint._pinPosition = to.InverseTransformPoint(body.position);
                joint._pinRotation = Quaternion.Inverse(to.rotation) * body.rotation;
            }
            body.transform.position = to.TransformPoint(joint._pinPosition);
            body.transform.rotation = to.rotation * joint._pinRotation;
            body.velocity = joint.connectedBody.velocity;
        }

        static bool HasFreeAncestor(Rigidbody body, HashSet<Rigidbody> held)
        {
            for (var t = body.transform.parent; t != null; t = t.parent)
                foreach (var r in t.gameObject._components.OfType<Rigidbody>())
                    if (!r._destroyed && !r.isKinematic && !held.Contains(r)) return true;
            return false;
        }

        /// <summary>Moves a body axis by axis (y first), stopping where its solid colliders would enter another solid collider.</summary>
        static void Move(Rigidbody body, Vector3 delta, List<Collider> all)
        {
            var own = all.Where(c => !c.isTrigger && c.attachedRigidbody == body).ToList();
            var others = all.Where(c => !c.isTrigger && c.attachedRigidbody != body).ToList();
            foreach (var axis in new[] { 1, 0, 2 })
            {
                var d = delta[axis];
                if (Math.Abs(d) < 1e-9f) continue;
                var allowed = d;
                foreach (var mine in own)
                {
                    var a = mine.WorldBox;
                    foreach (var o in others)
                    {
                        if (!Pairs(mine, o)) continue;
                        var b = o.WorldBox;
                        if (!OverlapOther(a, b, axis)) continue;
                        if (d < 0 && a.min[axis] >= b.max[axis] - 1e-4f) allowed = Math.Max(allowed, b.max[axis] - a.min[axis]);
                        else if (d > 0 && a.max[axis] <= b.min[axis] + 1e-4f) allowed = Math.Min(allowed, b.min[axis] - a.max[axis]);
                    }
                }
                var p = body.transform.position; p[axis] += allowed; body.transform.position = p;
                // A blocked axis loses all its speed, and the other axes keep theirs. Bounciness
                // and friction play no part, whereas Unity's solver bounces a body by its
                // material's bounciness and slows its sliding by friction.
                if (Math.Abs(allowed - d) > 1e-6f) { var v = body.velocity; v[axis] = 0; body.velocity = v; }
            }
        }

        static bool OverlapOther(Bounds a, Bounds b, int axis)
        {
            for (int i = 0; i < 3; i++)
                if (i != axis && (a.min[i] >= b.max[i] - 1e-5f || b.min[i] >= a.max[i] - 1e-5f)) return false;
            return true;
        }

        /// <summary>Sends enter, stay and exit of contacts and trigger overlaps.</summary>
        static void Contacts(List<Collider> all)
        {
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || !Pairs(a, b)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (!Overlap(a.WorldBox, b.WorldBox, trigger ? -1e-4f : Touch)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now[key] = trigger;
                }
            var before = _contacts;
            _contacts = now;
            foreach (var p in now)
            {
                var entered = !before.ContainsKey(p.Key);
                // A trigger pair sends only OnTriggerEnter here and, when it ends, OnTriggerExit.
                // Unity also sends OnTriggerStay on every physics step while the pair overlaps,
                // but this stub never does.
                if (p.Value) { if (entered) Trigger("OnTriggerEnter", p.Key.Item1, p.Key.Item2); }
                else Collide(entered ? "OnCollisionEnter" : "OnCollisionStay", p.Key.Item1, p.Key.Item2);
            }
            foreach (var p in before.Where(p => !now.ContainsKey(p.Key)))
            {
                var (a, b) = p.Key;
                if (a._destroyed || b._destroyed || !a.Live || !b.Live) continue;
                if (p.Value) Trigger("OnTriggerExit", a, b); else Collide("OnCollisionExit", a, b);
            }
        }

        static IEnumerable<GameObject> Receivers(Collider c)
        {
            yield return c.gameObject;
            var r = c.attachedRigidbody;
            if (r != null && r.gameObject != c.gameObject) yield return r.gameObject;
        }

        static void Trigger(string message, Collider a, Collider b)
        {
            foreach (var g in Receivers(a).ToList()) Engine.Send(g, message, b);
            foreach (var g in Receivers(b).ToList()) Engine.Send(g, message, a);
        }

        static void Collide(string message, Collider a, Collider b)
        {
            Bounds ba = a.WorldBox, bb = b.WorldBox;
            var normalToA = Normal(ba, bb);
            var point = Vector3.Max(ba.min, Vector3.Min(bb.max, (ba.center + bb.center) / 2));
            var rv = (a.attachedRigidbody?.velocity ?? Vector3.zero) - (b.attachedRigidbody?.velocity ?? Vector3.zero);
            foreach (var g in Receivers(a).ToList())
                Engine.Send(g, message, new Collision { collider = b, relativeVelocity = rv, contacts = new[] { new ContactPoint { point = point, normal = normalToA, thisCollider = a, otherCollider = b } } });
            foreach (var g in Receivers(b).ToList())
                Engine.Send(g, message, new Collision { collider = a, relativeVelocity = -rv, contacts = new[] { new ContactPoint { point = point, normal = -normalToA, thisCollider = b, otherCollider = a } } });
        }

        /// <summary>The face normal of b that a touches, pointing toward a: the axis of least overlap.</summary>
        static Vector3 Normal(Bounds a, Bounds b)
        {
            int best = 1; float bestDepth = float.MaxValue;
            foreach (var i in new[] { 1, 0, 2 })
            {
                var depth = Math.Min(a.max[i] - b.min[i], b.max[i] - a.min[i]);
                if (depth < bestDepth - 1e-4f) { bestDepth = depth; best = i; }
            }
            var n = Vector3.zero;
            n[best] = a.center[best] >= b.center[best] ? 1 : -1;
            return n;
        }

        // ------------------------------------------------------------- queries
        static bool Accept(Collider c, int mask, QueryTriggerInteraction q) =>
            (mask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);

        /// <summary>Distance along the ray to the box, or null.</summary>
        static float? RayBox(Vector3 o, Vector3 d, Bounds b, out Vector3 normal)
        {
            float tmin = 0, tmax = float.MaxValue; normal = -d;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < b.min[i] || o[i] > b.max[i]) return null; continue; }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                var n = Vector3.zero; n[i] = -Math.Sign(d[i]);
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; normal = n; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return null;
            }
            // A ray that only leaves the box at its origin does not hit it.
            return tmax <= 1e-6f ? (float?)null : tmin;
        }

        static IEnumerable<RaycastHit> Cast(Vector3 origin, Vector3 halfExtents, Vector3 direction, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            var d = direction.normalized;
            foreach (var c in Colliders().Where(c => Accept(c, mask, q)))
            {
                var b = c.WorldBox;
                b.size += halfExtents * 2;
                var t = RayBox(origin, d, b, out var n);
                // As in Unity, a cast does not see the colliders it starts inside.
                var inside = Vector3.Min(origin - b.min, b.max - origin);
                if (Math.Min(inside.x, Math.Min(inside.y, inside.z)) > 1e-3f) continue;
                if (t is float dist && dist <= maxDistance)
                    yield return new RaycastHit { collider = c, distance = dist, normal = n, point = c.ClosestPoint(origin + d * dist) };
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(origin, direction, out _, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = Cast(origin, Vector3.zero, direction, maxDistance, layerMask, q).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, q);

        /// <summary>Half extents of the axis-aligned box around a rotated box.</summary>
        internal static Vector3 Aabb(Vector3 half, Quaternion r)
        {
            Vector3 ax = r * new Vector3(half.x, 0, 0), ay = r * new Vector3(0, half.y, 0), az = r * new Vector3(0, 0, half.z);
            return new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
        }

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = Cast(center, Aabb(halfExtents, orientation), direction, maxDistance, layerMask, q).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }
        public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results, Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(center, Aabb(halfExtents, orientation), direction, maxDistance, layerMask, q).Take(results.Length).ToArray();
            hits.CopyTo(results, 0);
            return hits.Length;
        }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var box = new Bounds(center, Aabb(halfExtents, orientation) * 2);
            return Colliders().Where(c => Accept(c, layerMask, q) && Overlap(c.WorldBox, box)).ToArray();
        }
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = OverlapBox(center, halfExtents, orientation, layerMask, q).Take(results.Length).ToArray();
            hits.CopyTo(results, 0);
            return hits.Length;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual Vector2 Size => Vector2.one;
        /// <summary>
        /// The rectangle follows the transform's position and scale but ignores its rotation.
        /// Unity's 2D colliders turn with the transform.
        /// </summary>
        internal Rect WorldRect
        {
            get
            {
                var s = transform.lossyScale; var c = transform.TransformPoint(offset);
                var size = new Vector2(Math.Abs(Size.x * s.x), Math.Abs(Size.y * s.y));
                return new Rect(c.x - size.x / 2, c.y - size.y / 2, size.x, size.y);
            }
        }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size => size;
    }
    /// <summary>
    /// The capsule is tested as its full size rectangle, so rays hit the corners that Unity's
    /// rounded ends would leave empty.
    /// </summary>
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size => size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>The nearest 2D collider along the ray; with no direction, one that holds the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            // Every active 2D collider is tested whatever its layer. Unity's overload without a
            // layer mask uses the default raycast layers and so skips colliders on the Ignore
            // Raycast layer.
            var colliders = Engine.AllComponents().OfType<Collider2D>().Where(c => c.isActiveAndEnabled);
            RaycastHit2D best = default;
            var dir = direction.normalized;
            foreach (var c in colliders)
            {
                var r = c.WorldRect;
                float? t = null;
                if (r.Contains(origin)) t = 0;
                else if (dir.sqrMagnitude > 0)
                {
                    float tmin = 0, tmax = float.MaxValue; bool miss = false;
                    for (int i = 0; i < 2 && !miss; i++)
                    {
                        float o = i == 0 ? origin.x : origin.y, d = i == 0 ? dir.x : dir.y, lo = i == 0 ? r.xMin : r.yMin, hi = i == 0 ? r.xMax : r.yMax;
                        if (Math.Abs(d) < 1e-9f) { miss = o < lo || o > hi; continue; }
                        float t1 = (lo - o) / d, t2 = (hi - o) / d;
                        tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                        miss = tmin > tmax;
                    }
                    if (!miss) t = tmin;
                }
                if (t is float hit && hit <= distance && (best.collider == null || hit < best.distance))
                    best = new RaycastHit2D { collider = c, distance = hit, point = origin + dir * hit };
            }
            return best;
        }
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;
        public Plane(Vector3 inNormal, float d) { normal = inNormal.normalized; distance = d; }
        public bool Raycast(Ray ray, out float enter)
        {
            var vdot = Vector3.Dot(ray.direction, normal);
            var ndot = -Vector3.Dot(ray.origin, normal) - distance;
            if (Math.Abs(vdot) < 1e-9f) { enter = 0; return false; }
            enter = ndot / vdot;
            return enter > 0;
        }
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        /// <summary>
        /// The colour starts as the default Color, all zeros, whereas Unity's Gizmos.color starts
        /// as white.
        /// </summary>
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
