// Stands in for Unity's physics queries and camera (UnityEngine): sphere and box colliders scaled
// and turned with their transform, rays through the camera, and the nearest hit of a ray.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The distance along a unit direction at which the ray enters; a ray that starts inside
        // does not hit, as in Unity.
        internal abstract bool Hit(Vector3 origin, Vector3 direction, out float distance);
        internal abstract void Bounds(out Vector3 min, out Vector3 max);
    }

    public class SphereCollider : Collider
    {
        /// <summary>
        /// The sphere is always centred on its transform here; Unity's SphereCollider also has a
        /// center offset, which this stub lacks.
        /// </summary>
        public float radius = 0.5f;

        private float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
            }
        }

        internal override bool Hit(Vector3 origin, Vector3 direction, out float distance)
        {
            Vector3 m = origin - transform.position;
            float b = Vector3.Dot(m, direction);
            float c = Vector3.Dot(m, m) - worldRadius * worldRadius;
            distance = -b - MathF.Sqrt(b * b - c);
            return c > 0 && b * b >= c && distance >= 0;
        }

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            min = transform.position - Vector3.one * worldRadius;
            max = transform.position + Vector3.one * worldRadius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Hit(Vector3 origin, Vector3 direction, out float distance)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 s = transform.lossyScale;
            Vector3 o = inverse * (origin - transform.position);
            Vector3 d = inverse * direction;
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float low = (center[i] - size[i] / 2) * s[i];
                float high = (center[i] + size[i] / 2) * s[i];
                float a = (low - o[i]) / d[i];
                float b = (high - o[i]) / d[i];
                near = MathF.Max(near, MathF.Min(a, b));
                far = MathF.Min(far, MathF.Max(a, b));
            }
            distance = near;
            return near > 0 && near <= far;
        }

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            min = Vector3.one * float.PositiveInfinity;
            max = Vector3.one * float.NegativeInfinity;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f);
                Vector3 p = transform.TransformPoint(center + Vector3.Scale(size, corner));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

        // The nearest hit among the enabled colliders, not triggers, of active objects.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            Vector3 d = direction.normalized;
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (Collider col in GameObject.Active<Collider>())
            {
                // Triggers are always skipped here, while Unity's Raycast hits them by default
                // because Physics.queriesHitTriggers starts true; no layer mask is taken either.
                if (col.enabled && !col.isTrigger && col.Hit(origin, d, out float t) && t <= hitInfo.distance)
                {
                    hitInfo = new RaycastHit { collider = col, point = origin + d * t, distance = t };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// Disabled cameras count here; Unity's Camera.main takes only an enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => GameObject.Active<Camera>().Find(c => c.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 d = new Vector3((position.x / Screen.width * 2 - 1) * h * Screen.width / Screen.height, (position.y / Screen.height * 2 - 1) * h, 1);
            return new Ray(transform.position, transform.rotation * d);
        }
    }
}
