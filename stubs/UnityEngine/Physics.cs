// Stand-in for the Unity engine (not Unity): axis-aligned box physics, rotation ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse = 1 }

    internal struct Box
    {
        public Vector3 min, max;

        public static Box Around(Vector3 center, Vector3 half) => new Box { min = center - half, max = center + half };

        /// <summary>True when the boxes share more than slack on every axis; a negative slack counts touching.</summary>
        public bool Overlaps(Box o, float slack)
        {
            for (int i = 0; i < 3; i++)
                if (min[i] >= o.max[i] - slack || o.min[i] >= max[i] - slack) return false;
            return true;
        }

        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;

        public Box Shift(int axis, float d)
        {
            var b = this;
            b.min[axis] += d;
            b.max[axis] += d;
            return b;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;

        internal virtual Box Bounds() => default;

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Box Bounds()
        {
            var s = transform.lossyScale;
            // The box always sits on the transform's position because there is no center offset,
            // unlike Unity's BoxCollider.center.
            return Box.Around(transform.position, Abs(Vector3.Scale(s, size)) / 2);
        }
    }

    public class CharacterController : Collider
    {
        internal float radius = 0.5f;
        internal float height = 2f;
        [NonSerialized] bool inHit;

        public bool isGrounded { get; private set; }

        internal override Box Bounds()
        {
            var s = Abs(transform.lossyScale);
            // The capsule is a box here, with no center offset, step offset or slope limit as
            // Unity's controller has.
            var half = new Vector3(radius * s.x, Math.Max(height / 2, radius) * s.y, radius * s.z);
            return Box.Around(transform.position, half);
        }

        /// <summary>
        /// Moves axis by axis, stopping at solid colliders; each one met is reported through
        /// OnControllerColliderHit, except during a Move made from inside that message.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (!isActiveAndEnabled) return;
            var hits = new List<Collider>();
            bool grounded = false;
            for (int i = 0; i < 3; i++)
            {
                if (motion[i] == 0) continue;
                float step = Physics.Sweep(this, i, motion[i], hits);
                if (i == 1 && motion.y < 0 && step != motion.y) grounded = true;
                var p = transform.position;
                p[i] += step;
                transform.position = p;
            }
            isGrounded = grounded;
            if (inHit) return;
            inHit = true;
            try
            {
                foreach (var c in hits.Distinct()) Host.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit(c));
            }
            finally
            {
                inHit = false;
            }
        }
    }

    public class ControllerColliderHit
    {
        internal ControllerColliderHit(Collider collider) => this.collider = collider;

        internal readonly Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class Collision
    {
        internal Collision(Collider collider) => this.collider = collider;

        internal readonly Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        internal float mass = 1f;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;

        /// <summary>Falls with gravity and stops on solid colliders, losing the velocity on that axis.</summary>
        internal void Simulate()
        {
            // Each step uses the frame's deltaTime, while Unity moves rigidbodies on the fixed
            // timestep; with no useGravity, gravity acts on every non-kinematic body.
            velocity += Physics.gravity * Time.deltaTime;
            var own = gameObject.components.OfType<Collider>().FirstOrDefault(c => c.enabled && !c.isTrigger);
            var hits = new List<Collider>();
            for (int i = 0; i < 3; i++)
            {
                float d = velocity[i] * Time.deltaTime;
                if (d == 0) continue;
                float step = own == null ? d : Physics.Sweep(own, i, d, hits);
                if (step != d)
                {
                    var v = velocity;
                    v[i] = 0;
                    velocity = v;
                }
                var p = transform.position;
                p[i] += step;
                transform.position = p;
            }
        }
    }

    public static class Physics
    {
        const float Slack = 1e-4f, Touch = 1e-3f;
        const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static List<Collider> Colliders() =>
            Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        /// <summary>
        /// How far self may move along one axis before it newly overlaps a solid collider outside its
        /// own hierarchy; the colliders that stop it are added to hits.
        /// </summary>
        internal static float Sweep(Collider self, int axis, float d, List<Collider> hits)
        {
            var box = self.Bounds();
            var moved = box.Shift(axis, d);
            float allowed = d;
            var blockers = new List<Collider>();
            foreach (var c in Colliders())
            {
                if (c.isTrigger || c.transform.IsChildOf(self.transform) || c.gameObject == self.gameObject) continue;
                var b = c.Bounds();
                if (box.Overlaps(b, Slack) || !moved.Overlaps(b, Slack)) continue;
                float room = d > 0 ? Math.Max(0, b.min[axis] - box.max[axis]) : Math.Min(0, b.max[axis] - box.min[axis]);
                if (Math.Abs(room) < Math.Abs(allowed) - Slack) blockers.Clear();
                if (Math.Abs(room) <= Math.Abs(allowed) + Slack)
                {
                    allowed = Math.Abs(room) < Math.Abs(allowed) ? room : allowed;
                    blockers.Add(c);
                }
            }
            hits.AddRange(blockers);
            return allowed;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.Bounds();
                if (b.Contains(ray.origin)) continue;
                float near = 0, far = maxDistance;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = ray.origin[i], dir = ray.direction[i];
                    if (Math.Abs(dir) < 1e-8f)
                    {
                        miss = o < b.min[i] || o > b.max[i];
                        continue;
                    }
                    // The direction is used as given, not normalized, so maxDistance counts in
                    // multiples of its length, while Unity normalizes the direction and measures
                    // in world units.
                    float t1 = (b.min[i] - o) / dir, t2 = (b.max[i] - o) / dir;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > near)
                    {
                        near = t1;
                        axis = i;
                    }
                    far = Math.Min(far, t2);
                    miss = near > far;
                }
                if (miss || axis < 0 || near >= best) continue;
                best = near;
                var normal = Vector3.zero;
                normal[axis] = ray.direction[axis] > 0 ? -1 : 1;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, normal = normal, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();

        internal static void Reset() => triggerPairs.Clear();

        /// <summary>Rigidbodies fall, then trigger and collision messages go to both sides.</summary>
        internal static void Simulate()
        {
            foreach (var rb in Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
                if (!rb.isKinematic) rb.Simulate();

            var all = Colliders();
            var solids = all.Where(c => !c.isTrigger).ToList();
            var now = new HashSet<(Collider, Collider)>();
            // Only OnTriggerStay and OnTriggerExit are sent, while Unity also sends OnTriggerEnter
            // on the first overlapping step.
            foreach (var m in solids.Where(c => c is CharacterController || c.GetComponent<Rigidbody>() != null))
                foreach (var t in all.Where(c => c.isTrigger && c.gameObject != m.gameObject))
                {
                    if (!m.Bounds().Overlaps(t.Bounds(), Slack)) continue;
                    now.Add((m, t));
                    Host.Send(m.gameObject, "OnTriggerStay", t);
                    Host.Send(t.gameObject, "OnTriggerStay", m);
                }
            foreach (var (m, t) in triggerPairs.Where(p => !now.Contains(p)))
            {
                if (m) Host.Send(m.gameObject, "OnTriggerExit", t);
                if (t) Host.Send(t.gameObject, "OnTriggerExit", m);
            }
            triggerPairs = now;

            // Only OnCollisionStay is sent, never Enter or Exit, and a kinematic Rigidbody counts
            // too, while Unity sends collision messages only when at least one side is
            // non-kinematic.
            for (int i = 0; i < solids.Count; i++)
                for (int j = i + 1; j < solids.Count; j++)
                {
                    Collider a = solids[i], b = solids[j];
                    if (a.gameObject == b.gameObject || (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null)) continue;
                    if (!a.Bounds().Overlaps(b.Bounds(), -Touch)) continue;
                    Host.Send(a.gameObject, "OnCollisionStay", new Collision(b));
                    Host.Send(b.gameObject, "OnCollisionStay", new Collision(a));
                }
        }
    }
}
