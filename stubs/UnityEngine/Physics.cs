// Stand-in for the Unity engine (UnityEngine physics: Rigidbody, colliders, Collision, Physics.Raycast, 2D colliders): only what the Mivarel scripts call.
// Plain physics, one step per frame: a non-kinematic body moves by its velocity (forces, gravity, drag), gravity
// stops at the ground plane y = 0; there is no collision response. Overlapping colliders get the trigger/collision
// messages; rays hit collider bounds (spheres exactly).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        const float SleepSpeed = 0.1f;
        Vector3 linear, angular, pendingAcceleration, pendingVelocityChange;
        bool kinematic, sleeping;

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;

        public Vector3 velocity { get => linear; set { linear = value; sleeping = false; } }
        public Vector3 angularVelocity { get => angular; set { angular = value; sleeping = false; } }

        /// <summary>A kinematic body is moved only by its transform; making it kinematic drops its velocity and pending forces.</summary>
        public bool isKinematic
        {
            get => kinematic;
            set
            {
                kinematic = value;
                if (value) linear = angular = pendingAcceleration = pendingVelocityChange = Vector3.zero;
            }
        }

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>Applied at the next physics step: Force and Acceleration over the step, Impulse and VelocityChange at once.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (kinematic) return;
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocityChange += force / mass; break;
                case ForceMode.VelocityChange: pendingVelocityChange += force; break;
            }
            sleeping = false;
        }

        /// <summary>True once the body has come to rest (nearly no velocity; with gravity, on the ground).</summary>
        public bool IsSleeping() => sleeping;

        internal void Integrate(float dt)
        {
            if (kinematic) return;
            linear += pendingAcceleration * dt + pendingVelocityChange;
            pendingAcceleration = pendingVelocityChange = Vector3.zero;
            if (useGravity) linear += Physics.gravity * dt;
            linear *= Mathf.Clamp01(1f - drag * dt);
            angular *= Mathf.Clamp01(1f - angularDrag * dt);

            Transform t = transform;
            t.position += linear * dt;
            if (angular.sqrMagnitude > 0f) t.rotation = Quaternion.AngleAxis(angular.magnitude * dt * Mathf.Rad2Deg, angular) * t.rotation;

            bool grounded = false;
            if (useGravity)
            {
                float bottom = Bottom(t, t.position.y);
                // Unity has no floor like this; there a body with gravity keeps falling until a
                // collider stops it.
                if (bottom <= 1e-3f)
                {
                    grounded = true;
                    if (bottom < 0f) t.position += new Vector3(0f, -bottom, 0f);
                    if (linear.y < 0f) linear.y = 0f;
                    // rolling on the ground, the body is slowed by its angular drag too
                    float roll = Mathf.Clamp01(1f - angularDrag * dt);
                    linear.x *= roll;
                    linear.z *= roll;
                }
            }
            // Unity decides sleep differently, comparing the mass-normalized kinetic energy with
            // Rigidbody.sleepThreshold rather than a fixed speed, and a body in the air can also
            // sleep there.
            sleeping = linear.sqrMagnitude < SleepSpeed * SleepSpeed && angular.sqrMagnitude < SleepSpeed * SleepSpeed && (grounded || !useGravity);
            if (sleeping) linear = angular = Vector3.zero;
        }

        /// <summary>The lowest point of the body's solid colliders (its position if it has none).</summary>
        float Bottom(Transform t, float fallback)
        {
            float bottom = float.PositiveInfinity;
            foreach (Component c in t.gameObject.components)
                if (c is Collider col && col.enabled && !col.isTrigger && ReferenceEquals(col.attachedRigidbody, this))
                    bottom = Math.Min(bottom, col.bounds.min.y);
            foreach (Transform child in t.children)
                if (child.gameObject.activeInHierarchy && child.GetComponent<Rigidbody>() == null)
                    bottom = Math.Min(bottom, Bottom(child, float.PositiveInfinity));
            return float.IsPositiveInfinity(bottom) ? fallback : bottom;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parentTransform)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>The world axis-aligned box around the collider.</summary>
        public virtual Bounds bounds
        {
            get
            {
                Bounds local = LocalBox();
                Vector3 min = Vector3.one * float.PositiveInfinity, max = Vector3.one * float.NegativeInfinity;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 w = transform.TransformPoint(corner);
                    min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                    max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
                }
                return Bounds.FromMinMax(min, max);
            }
        }

        internal virtual Bounds LocalBox() => new Bounds(Vector3.zero, Vector3.zero);
        internal virtual bool Raycast(Ray ray, out float distance) => bounds.IntersectRay(ray, out distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox() => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 worldCenter => transform.TransformPoint(center);
        internal float worldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        public override Bounds bounds => new Bounds(worldCenter, Vector3.one * (2f * worldRadius));

        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 toCenter = worldCenter - ray.origin;
            float r = worldRadius, along = Vector3.Dot(toCenter, ray.direction);
            float d2 = toCenter.sqrMagnitude - along * along;
            if (toCenter.sqrMagnitude <= r * r || along < 0f || d2 > r * r) return false; // starts inside, behind, or misses
            distance = along - (float)Math.Sqrt(r * r - d2);
            return true;
        }
    }

    /// <summary>Approximated by the box around it.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>The axis of its length: 0 = x, 1 = y, 2 = z.</summary>
        public int direction { get; set; } = 1;

        internal override Bounds LocalBox()
        {
            Vector3 size = Vector3.one * (2f * radius);
            size[direction] = Math.Max(height, 2f * radius);
            return new Bounds(center, size);
        }
    }

    public class Collision
    {
        internal Collision(Collider self, Collider other)
        {
            collider = other;
            Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
            relativeVelocity = (theirs != null ? theirs.velocity : Vector3.zero) - (mine != null ? mine.velocity : Vector3.zero);
        }

        /// <summary>The other collider.</summary>
        public Collider collider { get; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
        public Vector3 relativeVelocity { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public class Collider2D : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        /// <summary>The world box in x/y (z is the object's), rotation not applied.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = LocalSize();
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }

        internal virtual Vector2 LocalSize() => Vector2.zero;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize() => size;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // overlapping pairs of the last step, and whether they touched as triggers
        static readonly Dictionary<(Component, Component), bool> contacts = new Dictionary<(Component, Component), bool>();
        static readonly Dictionary<(Component, Component), bool> contacts2D = new Dictionary<(Component, Component), bool>();

        /// <summary>The nearest collider the ray enters (colliders it starts inside are not hit, as in Unity).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (Collider c in Gather<Collider>(c => c.enabled))
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out float d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                }
            return best < float.PositiveInfinity;
        }

        static List<T> Gather<T>(Func<T, bool> use) where T : Component
        {
            var found = new List<T>();
            foreach (GameObject go in Runtime.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && !t.destroyed && use(t)) found.Add(t);
            return found;
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Gather<Rigidbody>(_ => true)) rb.Integrate(dt);
            Contacts(Gather<Collider>(c => c.enabled).Select(c => new Shape(c)).ToList(), contacts, false);
            Contacts(Gather<Collider2D>(c => c.enabled).Select(c => new Shape(c)).ToList(), contacts2D, true);
        }

        /// <summary>A collider's world shape for one step: its box, or its sphere; 2D ones in x/y only.</summary>
        readonly struct Shape
        {
            internal readonly Component collider;
            internal readonly Rigidbody body;
            internal readonly Bounds box;
            internal readonly Vector3 center;
            internal readonly float radius; // < 0: not a sphere
            internal readonly bool trigger;

            internal Shape(Collider c)
            {
                collider = c;
                body = c.attachedRigidbody;
                box = c.bounds;
                trigger = c.isTrigger;
                if (c is SphereCollider s) { center = s.worldCenter; radius = s.worldRadius; }
                else { center = box.center; radius = -1f; }
            }

            internal Shape(Collider2D c)
            {
                collider = c;
                body = null;
                box = c.bounds;
                box.center = new Vector3(box.center.x, box.center.y, 0f);
                box.extents = new Vector3(box.extents.x, box.extents.y, float.PositiveInfinity);
                center = box.center;
                radius = -1f;
                trigger = c.isTrigger;
            }

            internal bool Overlaps(in Shape o)
            {
                if (radius >= 0f && o.radius >= 0f) return (center - o.center).sqrMagnitude <= (radius + o.radius) * (radius + o.radius);
                if (radius >= 0f) return (o.box.ClosestPoint(center) - center).sqrMagnitude <= radius * radius;
                if (o.radius >= 0f) return (box.ClosestPoint(o.center) - o.center).sqrMagnitude <= o.radius * o.radius;
                return box.Intersects(o.box);
            }
        }

        /// <summary>Enter / Stay / Exit messages for the overlapping pairs. 2D colliders get trigger messages only. A pair that stops
        /// because a collider is disabled, deactivated or destroyed gets no Exit (as in Unity's 3D physics).</summary>
        static void Contacts(List<Shape> shapes, Dictionary<(Component, Component), bool> previous, bool twoD)
        {
            var current = new Dictionary<(Component, Component), bool>();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape a = shapes[i], b = shapes[j];
                    if (ReferenceEquals(a.collider.gameObject, b.collider.gameObject) || (!(a.body is null) && ReferenceEquals(a.body, b.body)) || !a.Overlaps(b)) continue;
                    // Unlike Unity, a pair needs no Rigidbody here, so two overlapping static
                    // colliders also get messages. Unity sends trigger messages only when at least
                    // one of the pair has a Rigidbody, and collision messages only when one has a
                    // non-kinematic one. With no collision response, solid colliders can stay
                    // overlapped here and keep receiving Stay.
                    bool isTrigger = a.trigger || b.trigger;
                    if (twoD && !isTrigger) continue;
                    current[(a.collider, b.collider)] = isTrigger;
                }

            var present = new HashSet<Component>(shapes.Select(s => s.collider));
            var ended = new List<KeyValuePair<(Component, Component), bool>>();
            foreach (var pair in previous)
                if (!current.ContainsKey(pair.Key) && present.Contains(pair.Key.Item1) && present.Contains(pair.Key.Item2)) ended.Add(pair);
            var lastStep = new Dictionary<(Component, Component), bool>(previous);
            previous.Clear();
            foreach (var pair in current) previous.Add(pair.Key, pair.Value);

            foreach (var pair in current)
            {
                if (lastStep.TryGetValue(pair.Key, out bool was))
                {
                    if (was == pair.Value) { Notify(pair.Key, pair.Value, "Stay", twoD); continue; }
                    Notify(pair.Key, was, "Exit", twoD);
                }
                Notify(pair.Key, pair.Value, "Enter", twoD);
            }
            foreach (var pair in ended) Notify(pair.Key, pair.Value, "Exit", twoD);
        }

        static void Notify((Component a, Component b) pair, bool trigger, string phase, bool twoD)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + (twoD ? "2D" : "");
            Deliver(pair.a, pair.b, message, trigger);
            Deliver(pair.b, pair.a, message, trigger);
        }

        /// <summary>To the scripts on the collider's object, and on its rigidbody's object if that is another.</summary>
        static void Deliver(Component self, Component other, string message, bool trigger)
        {
            object argument = trigger ? other : new Collision((Collider)self, (Collider)other);
            SendAll(self.gameObject, message, argument);
            if (self is Collider c && c.attachedRigidbody is Rigidbody rb && !ReferenceEquals(rb.gameObject, self.gameObject))
                SendAll(rb.gameObject, message, argument);
        }

        static void SendAll(GameObject go, string message, object argument)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Runtime.Send(mb, message, argument);
        }

        internal static void Clear()
        {
            contacts.Clear();
            contacts2D.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }
    }
}
