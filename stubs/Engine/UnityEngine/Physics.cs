// Stand-in for UnityEngine's 3D physics queries: box colliders as world-aligned boxes and raycasts
// against the enabled colliders of active objects, nearest first, filtered by the objects' layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_enabled = true;
        public bool enabled { get => m_enabled; set => m_enabled = value; }
        /// <summary>The world box that raycasts test.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    /// <summary>Its world box: the transform's position, and its size by the lossy scale; rotation is ignored.</summary>
    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_size = Vector3.one;
        public Vector3 size { get => m_size; set => m_size = value; }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 size = Vector3.Scale(m_size, s);
                // The box is always centred on the transform's position: this stub has no center
                // offset, unlike Unity's BoxCollider, whose center property shifts the box from
                // the transform.
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        /// <summary>Every collider the ray enters within maxDistance (not those it starts inside), nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (!c.enabled || !Enter(ray, c.bounds, out float d) || d > maxDistance) continue;
                    hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>The distance at which the ray enters the box (slab test); false if it misses or starts inside.</summary>
        static bool Enter(Ray ray, Bounds b, out float enter)
        {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < min[i] || o > max[i]) { enter = 0; return false; }
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
            }
            enter = tMin;
            return tMin <= tMax && tMin >= 0f;
        }
    }
}
