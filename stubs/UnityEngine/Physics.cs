// Stand-in for the Unity engine's camera and physics raycasts (UnityEngine); not the real engine.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Cameras)
                    if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// Render does nothing in this stub, unlike Unity, which renders the camera's view when
        /// called.
        /// </summary>
        public void Render() { }

        // Screen pixels: origin bottom-left, y up; the camera looks along its forward (+z).
        public Ray ScreenPointToRay(Vector3 screenPos)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = screenPos.x / Screen.width * 2f - 1f, ny = screenPos.y / Screen.height * 2f - 1f;
            Vector3 local = new Vector3(nx * tan * aspect, ny * tan, 1f);
            Quaternion rot = transform.rotation;
            return new Ray(transform.position + rot * (local * nearClipPlane), rot * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            if (Math.Abs(local.z) < 1e-6f) local.z = 1e-6f;
            float nx = local.x / (local.z * tan * aspect), ny = local.y / (local.z * tan);
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // Slab test in the collider's local space; t stays a world distance because the direction is
        // mapped by the same affine transform.
        internal override bool Hit(Ray ray, out float distance)
        {
            distance = 0;
            Matrix4x4 inv = transform.worldToLocalMatrix;
            Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmax < 0 || tmin < 0) return false; // behind the ray, or the ray starts inside
            distance = tmin;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Engine.Colliders.ToArray())
            {
                if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if (c.Hit(ray, out float d) && d <= best)
                {
                    best = d;
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return found;
        }
    }
}
