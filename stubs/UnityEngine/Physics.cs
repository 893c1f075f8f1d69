// Stand-in for UnityEngine's physics, the part the game uses: box colliders, Physics.Raycast
// (nearest enabled box of an active object in the layer mask; a ray starting inside a box does not
// hit it), and contacts: each frame a non-kinematic Rigidbody whose box overlaps another box sends
// OnCollisionEnter to the scripts of both objects, once per contact. Nothing else is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                Vector3 p = transform.TransformPoint(center + Vector3.Scale(corner, size));
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<int> ignored = new HashSet<int>();
        static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        static List<BoxCollider> Boxes()
        {
            var boxes = new List<BoxCollider>();
            foreach (BoxCollider b in StandIn.Find<BoxCollider>())
                if (b.enabled) boxes.Add(b);
            return boxes;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (BoxCollider box in Boxes())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                if (box.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                // In the box's own space the box is center +- size/2 and the ray stays a line with
                // the same parameter, which is the world distance because the direction is a unit.
                Vector3 o = box.transform.InverseTransformPoint(ray.origin) - box.center;
                Vector3 d = box.transform.InverseTransformPoint(ray.origin + ray.direction) - box.center - o;
                float near = float.MinValue, far = float.MaxValue;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                    float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                    float half = (axis == 0 ? box.size.x : axis == 1 ? box.size.y : box.size.z) * 0.5f;
                    if (Math.Abs(da) < 1e-9f)
                    {
                        miss = oa < -half || oa > half;
                        continue;
                    }
                    float t1 = (-half - oa) / da, t2 = (half - oa) / da;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (miss || near > far || near < 0 || near > maxDistance || near >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { point = ray.GetPoint(near), distance = near, collider = box };
            }
            return hitInfo.collider != null;
        }

        internal static void Step()
        {
            List<BoxCollider> boxes = Boxes();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (BoxCollider a in boxes)
            {
                Rigidbody body = a.GetComponent<Rigidbody>();
                // A trigger box neither sends nor receives anything here, unlike Unity, which
                // sends OnTriggerEnter when a trigger overlaps another collider and a rigidbody is
                // involved.
                if (body == null || body.isKinematic || a.isTrigger) continue;
                a.Bounds(out Vector3 amin, out Vector3 amax);
                foreach (BoxCollider b in boxes)
                {
                    if (b.gameObject == a.gameObject || b.isTrigger) continue;
                    int la = a.gameObject.layer, lb = b.gameObject.layer;
                    if (ignored.Contains(Math.Min(la, lb) * 32 + Math.Max(la, lb))) continue;
                    b.Bounds(out Vector3 bmin, out Vector3 bmax);
                    // Boxes are compared by the world axis-aligned bounds of their eight corners,
                    // so a turned box touches sooner than in Unity, which tests the exact shapes:
                    // a unit cube turned 45 degrees about y spans about 1.414 along x here.
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
                    var pair = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    if (!now.Add(pair) || contacts.Contains(pair)) continue;
                    StandIn.Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                    StandIn.Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                }
            }
            contacts = now;
        }
    }
}
