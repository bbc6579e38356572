// Stand-in for Unity's engine (UnityEngine), which cannot run here: plain physics with axis-aligned box colliders,
// gravity and push-out, no rotation, friction or bounce.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        internal virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        internal override Bounds bounds { get { return new Bounds(transform.position + center, size); } }

        // On an object with a mesh it takes the mesh's bounds
        internal override void OnAdded()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null) return;
            center = filter.sharedMesh.bounds.center;
            size = filter.sharedMesh.bounds.size;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        /// <summary>
        /// There is no mass: velocity grows at once by force times 0.02 on any body, whereas Unity
        /// divides the force by the Rigidbody's mass.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force * 0.02f; }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<Tuple<Collider, Collider>> _touching = new HashSet<Tuple<Collider, Collider>>(), _triggered = new HashSet<Tuple<Collider, Collider>>();

        internal static void Reset() { _touching.Clear(); _triggered.Clear(); }

        // The nearest active box collider on the ray, triggers too
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Runtime.Active<Collider>())
            {
                float near = 0, far = float.PositiveInfinity;
                Bounds b = c.bounds;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Mathf.Abs(ray.direction[i]) < 1e-6f)
                    {
                        if (ray.origin[i] < b.min[i] || ray.origin[i] > b.max[i]) near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (b.min[i] - ray.origin[i]) / ray.direction[i], t2 = (b.max[i] - ray.origin[i]) / ray.direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // A ray starting inside a box hits it at distance 0, whereas Unity's raycast does
                // not report a collider that contains its origin.
                if (near <= far && near <= best)
                {
                    best = near;
                    hit = new RaycastHit { collider = c, point = ray.GetPoint(near), distance = near };
                }
            }
            return hit.collider != null;
        }

        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody r in Runtime.Active<Rigidbody>())
                if (!r.isKinematic)
                {
                    r.velocity += gravity * dt;
                    r.transform.position += r.velocity * dt;
                }

            List<Collider> colliders = Runtime.Active<Collider>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    Touch(colliders[i], colliders[j]);
        }

        static void Touch(Collider a, Collider b)
        {
            Tuple<Collider, Collider> pair = Tuple.Create(a, b);
            Rigidbody ra = a.rigidbody, rb = b.rigidbody;
            if (a.destroyed || b.destroyed || (ra == null && rb == null)) return;
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 min = Vector3.Max(ba.min, bb.min), max = Vector3.Min(ba.max, bb.max), overlap = max - min;
            if (overlap.x <= 0 || overlap.y <= 0 || overlap.z <= 0)
            {
                _triggered.Remove(pair);
                if (_touching.Remove(pair))
                {
                    Runtime.SendMessage(a.gameObject, "OnCollisionExit");
                    Runtime.SendMessage(b.gameObject, "OnCollisionExit");
                }
                return;
            }
            if (a.isTrigger || b.isTrigger)
            {
                // Only OnTriggerEnter is sent, once per overlap, while Unity also sends
                // OnTriggerStay and OnTriggerExit.
                if (!_triggered.Add(pair)) return;
                Runtime.SendMessage(a.gameObject, "OnTriggerEnter", b);
                Runtime.SendMessage(b.gameObject, "OnTriggerEnter", a);
                return;
            }

            // push the body out along the axis of the shorter overlap; normal points from b towards a
            int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
            Vector3 normal = Vector3.zero;
            normal[axis] = ba.center[axis] >= bb.center[axis] ? 1 : -1;
            if (ra != null && !ra.isKinematic) PushOut(ra, normal, overlap[axis]);
            else if (rb != null && !rb.isKinematic) PushOut(rb, -normal, overlap[axis]);

            // While bodies touch, only OnCollisionStay is sent, each step; no OnCollisionEnter
            // marks the first contact as it would in Unity.
            _touching.Add(pair);
            Vector3 point = (min + max) / 2;
            Runtime.SendMessage(a.gameObject, "OnCollisionStay", new Collision { gameObject = b.gameObject, contacts = new[] { new ContactPoint { point = point, normal = normal } } });
            Runtime.SendMessage(b.gameObject, "OnCollisionStay", new Collision { gameObject = a.gameObject, contacts = new[] { new ContactPoint { point = point, normal = -normal } } });
        }

        static void PushOut(Rigidbody body, Vector3 normal, float depth)
        {
            body.transform.position += normal * depth;
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0) body.velocity -= normal * into;
        }
    }
}
