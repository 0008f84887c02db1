// Stand-in for UnityEngine's physics (a light version: gravity, trigger overlaps, raycasts; no collision response) and LayerMask (Unity is not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [field: SerializeField] public bool isTrigger { get; set; }
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }
        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
        internal virtual bool IsSphere(out Vector3 center, out float radius)
        {
            center = Vector3.zero;
            radius = 0;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// Returns the axis-aligned box around the rotated box, and raycasts and trigger overlaps
        /// test against that. A rotated box can therefore be hit in space it does not fill, while
        /// Unity tests the oriented box itself.
        /// </summary>
        internal override Bounds WorldBounds()
        {
            Quaternion r = transform.rotation;
            Vector3 h = Vector3.Scale(size * 0.5f, transform.lossyScale);
            Vector3 ax = Abs(r * new Vector3(h.x, 0, 0)), ay = Abs(r * new Vector3(0, h.y, 0)), az = Abs(r * new Vector3(0, 0, h.z));
            return new Bounds(transform.TransformPoint(center), (ax + ay + az) * 2f);
        }
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class SphereCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        internal override bool IsSphere(out Vector3 c, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return true;
        }
        internal override Bounds WorldBounds()
        {
            IsSphere(out Vector3 c, out float r);
            return new Bounds(c, Vector3.one * (2f * r));
        }
    }

    public class Rigidbody : Component
    {
        [field: SerializeField] public float mass { get; set; } = 1f;
        [field: SerializeField] public float drag { get; set; }
        [field: SerializeField] public bool useGravity { get; set; } = true;
        [field: SerializeField] public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// Moves the transform at once; Unity's MovePosition moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    /// <summary>
    /// Empty in this stub; Unity's Collision carries the contacts, the other collider and the
    /// relative velocity.
    /// </summary>
    public class Collision
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static Collider[] Active() => Engine.live.OfType<Collider>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToArray();

        internal static void Step(float dt)
        {
            foreach (Component c in Engine.live.ToArray())
            {
                if (!(c is Rigidbody rb) || rb.destroyed || rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                if (rb.drag > 0) rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
                rb.transform.position += rb.velocity * dt;
            }

            Collider[] cols = Active();
            Bounds[] box = cols.Select(c => c.WorldBounds()).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Length; i++)
            {
                // A pair counts whenever one side is a trigger, whether or not either side has a
                // Rigidbody; Unity sends trigger messages only when at least one of the two has a
                // Rigidbody.
                if (!cols[i].isTrigger) continue;
                for (int j = 0; j < cols.Length; j++)
                {
                    if (i == j || cols[j].isTrigger && j < i || !box[i].Intersects(box[j]) || !Overlap(cols[i], cols[j], box[i], box[j])) continue;
                    now.Add(cols[i].GetInstanceID() < cols[j].GetInstanceID() ? (cols[i], cols[j]) : (cols[j], cols[i]));
                }
            }
            var previous = contacts.ToList();
            contacts.Clear();
            contacts.UnionWith(now);
            foreach ((Collider a, Collider b) in now)
            {
                string message = previous.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                Notify(a, b, message);
                Notify(b, a, message);
            }
            foreach ((Collider a, Collider b) in previous)
            {
                if (now.Contains((a, b)) || !Usable(a) || !Usable(b)) continue;
                Notify(a, b, "OnTriggerExit");
                Notify(b, a, "OnTriggerExit");
            }
        }

        static bool Usable(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        static bool Overlap(Collider a, Collider b, Bounds ba, Bounds bb)
        {
            bool sa = a.IsSphere(out Vector3 ca, out float ra), sb = b.IsSphere(out Vector3 cb, out float rb);
            if (sa && sb) return (ca - cb).sqrMagnitude <= (ra + rb) * (ra + rb);
            if (sa) return (Vector3.Max(bb.min, Vector3.Min(ca, bb.max)) - ca).sqrMagnitude <= ra * ra;
            if (sb) return (Vector3.Max(ba.min, Vector3.Min(cb, ba.max)) - cb).sqrMagnitude <= rb * rb;
            return true;
        }

        static void Notify(Collider self, Collider other, string message)
        {
            if (!self) return;
            SendTo(self.gameObject, message, other);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) SendTo(rb.gameObject, message, other);
        }

        static void SendTo(GameObject go, string message, Collider other)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.awoken && !b.destroyed) Engine.Send(b, message, other);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            if (d == Vector3.zero) return hits.ToArray();
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t;
                if (c.IsSphere(out Vector3 center, out float r))
                {
                    Vector3 oc = origin - center;
                    float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
                    if (oc.sqrMagnitude <= r * r || disc < 0) continue;
                    t = -b - Mathf.Sqrt(disc);
                }
                else if (!RayBox(origin, d, c.WorldBounds(), out t)) continue;
                if (t >= 0 && t <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = t, point = origin + d * t });
            }
            return hits.ToArray();
        }

        // slab test; a ray starting inside the box does not hit it, as in Unity
        static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float tmin)
        {
            tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmax >= tmin && tmin >= 0;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from a fixed table in this stub; Unity reads them from the project's
        /// Tags and Layers settings.
        /// </summary>
        static readonly string[] names = Enumerable.Range(0, 32).Select(i => i switch
        {
            0 => "Default", 1 => "TransparentFX", 2 => "Ignore Raycast", 4 => "Water", 5 => "UI",
            8 => "building", 9 => "trigger", 10 => "player",
            _ => i >= 11 && i <= 29 ? "robot" + (i - 10) : ""
        }).ToArray();

        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName) is int i && layerName != "" ? i : -1;
    }
}
