// Stand-in for the Unity engine's physics queries: axis-aligned box colliders, ray and sphere
// casts with layer masks, OnTriggerEnter and OnMouseDown/OnMouseUp. No rigid-body dynamics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        /// <summary>
        /// Unlike Unity, which gives the transform of the attached Rigidbody when there is one,
        /// this stub always gives the collider's own transform.
        /// </summary>
        public Transform transform => collider?.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual void Box(out Vector3 min, out Vector3 max) { min = max = transform.position; }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center), s = Vector3.Scale(transform.lossyScale, size);
            Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
            min = c - half;
            max = c + half;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static GameObject pressed;

        static IEnumerable<Collider> Colliders(int mask) =>
            EngineLoop.objects.Where(g => (mask & (1 << g.layer)) != 0 && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();

        /// <summary>Distance along the ray where it enters the box; a ray starting inside does not hit it.</summary>
        static bool Enter(Collider c, Vector3 o, Vector3 d, float expand, out float t)
        {
            c.Box(out Vector3 min, out Vector3 max);
            Vector3 e = Vector3.one * expand;
            min -= e;
            max += e;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i])
                    {
                        t = 0;
                        return false;
                    }
                    continue;
                }
                float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            t = near;
            return near <= far && far >= 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                if (Enter(c, origin, d, 0, out float t) && t >= 0 && t <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = c, point = origin + d * t, distance = t });
                }
            }
            // In the order the scene holds the colliders, not by distance: the engine promises no order.
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>Every box the sphere touches along its sweep, the start included.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 d = direction.normalized;
            // Every hit carries point = origin and a distance of 0, whereas Unity reports the
            // contact point and the distance along the sweep for hits that do not already overlap
            // at the start.
            return Colliders(layerMask).Where(c => Inside(c, origin, radius) || Enter(c, origin, d, radius, out float t) && t <= maxDistance)
                .Select(c => new RaycastHit { collider = c, point = origin }).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Any(c => Inside(c, position, radius));

        static bool Inside(Collider c, Vector3 p, float radius)
        {
            c.Box(out Vector3 min, out Vector3 max);
            var closest = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return (closest - p).magnitude <= radius;
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;

        /// <summary>OnTriggerEnter to both sides when a box starts to overlap a trigger and one of them has a Rigidbody.</summary>
        internal static void Triggers()
        {
            List<Collider> all = Colliders(~0).ToList();
            Dictionary<Collider, bool> bodies = all.ToDictionary(c => c, c => c.attachedRigidbody is object);
            var boxes = new Dictionary<Collider, (Vector3, Vector3)>();
            foreach (Collider c in all)
            {
                c.Box(out Vector3 min, out Vector3 max);
                boxes[c] = (min, max);
            }
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
            {
                foreach (Collider other in all)
                {
                    if (other.gameObject != trigger.gameObject && (bodies[trigger] || bodies[other]) && Overlap(boxes[trigger], boxes[other]))
                    {
                        now.Add((trigger, other));
                    }
                }
            }
            // Only OnTriggerEnter is sent; Unity also sends OnTriggerStay and OnTriggerExit, which
            // this stub never does.
            foreach ((Collider trigger, Collider other) in now.Where(p => !touching.Contains(p)).ToList())
            {
                Message(trigger.gameObject, "OnTriggerEnter", other);
                Message(other.gameObject, "OnTriggerEnter", trigger);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Message(GameObject g, string name, params object[] args)
        {
            if (g && g.activeInHierarchy)
            {
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    EngineLoop.Send(b, name, args);
                }
            }
        }

        /// <summary>OnMouseDown to the collider under the pointer, OnMouseUp to the same one on release.</summary>
        internal static void MouseEvents()
        {
            // Only OnMouseDown and OnMouseUp are sent for the left button; Unity also sends
            // OnMouseEnter, OnMouseOver, OnMouseExit, OnMouseDrag and OnMouseUpAsButton, which
            // this stub never sends.
            if (Input.GetMouseButtonDown(0) && Camera.main is Camera cam
                && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 10000))
            {
                pressed = hit.collider.gameObject;
                Message(pressed, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0) && pressed is object)
            {
                Message(pressed, "OnMouseUp");
                pressed = null;
            }
        }
    }
}
