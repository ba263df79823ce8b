// Stand-in for the game engine's 3D colliders: headless, written from the callers. There is no physics
// simulation; colliders answer ray casts (boxes and spheres by their shape, others by their bounds).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Collider.Raycast relies on an Intersect step that each shape overrides. The base class tests
    /// the ray against the world bounds box, and BoxCollider makes the same test in its own local
    /// space and maps the normal back. SphereCollider solves the ray and sphere equation, using a
    /// radius scaled by the largest axis of the scale.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        internal Rigidbody attachedRigidbody
        {
            // This is internal in this stub, while the engine's Collider.attachedRigidbody is
            // public.
            get { return gameObject == null ? null : gameObject.GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>World-space box round the collider; by default the renderer's, or a point at the object.</summary>
        public virtual Bounds bounds
        {
            // The engine gives an empty box for a disabled collider or an inactive object, but
            // this stub and its overrides give the full box whatever enabled says.
            get
            {
                Renderer r = GetComponent<Renderer>();
                if (r != null)
                {
                    return r.bounds;
                }
                return new Bounds(transform.position, Vector3.zero);
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            Vector3 normal;
            if (!enabled || !Intersect(ray, out distance, out normal) || distance > maxDistance)
            {
                return false;
            }
            hitInfo.m_Collider = this;
            hitInfo.distance = distance;
            hitInfo.point = ray.GetPoint(distance);
            hitInfo.normal = normal;
            return true;
        }

        /// <summary>Distance along the (normalised) ray to the first surface hit; a ray starting inside does not hit.</summary>
        internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            Bounds b = bounds;
            return IntersectBox(ray.origin, ray.direction, b.min, b.max, out distance, out normal);
        }

        internal static bool IntersectBox(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axisNear = -1;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float s = t1;
                    t1 = t2;
                    t2 = s;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axisNear = i;
                }
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar || tFar < 0f)
                {
                    return false;
                }
            }
            if (tNear < 0f || axisNear < 0)
            {
                return false;
            }
            distance = tNear;
            float sign = d[axisNear] > 0f ? -1f : 1f;
            normal = new Vector3(axisNear == 0 ? sign : 0f, axisNear == 1 ? sign : 0f, axisNear == 2 ? sign : 0f);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
                var result = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    result.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
                }
                return result;
            }
        }

        /// <summary>The ray is taken into the box's own space, where the box is axis-aligned.</summary>
        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 localNormal;
            if (!IntersectBox(o, d, center - size * 0.5f, center + size * 0.5f, out distance, out localNormal))
            {
                normal = Vector3.zero;
                return false;
            }
            normal = transform.TransformDirection(localNormal).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius;
                return new Bounds(transform.TransformPoint(center), new Vector3(r * 2f, r * 2f, r * 2f));
            }
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 m = ray.origin - c;
            float b = Vector3.Dot(m, ray.direction);
            float q = Vector3.Dot(m, m) - r * r;
            if (q > 0f && b > 0f)
            {
                return false;
            }
            float disc = b * b - q;
            if (disc < 0f || q <= 0f)
            {
                // No crossing, or the ray starts inside.
                return false;
            }
            distance = -b - (float)Math.Sqrt(disc);
            normal = (ray.GetPoint(distance) - c).normalized;
            return true;
        }
    }
}
