// Stand-in for the projection members of UnityEngine.Camera and for GeometryUtility: the real
// perspective math from the camera's pose, field of view and aspect.
namespace UnityEngine
{
    public partial class Camera
    {
        float? aspectSet;
        /// Width over height: the screen's unless set.
        public float aspect { get { return aspectSet ?? (float)Screen.width / Screen.height; } set { aspectSet = value; } }

        /// Viewport space: (0,0) bottom left to (1,1) top right of the view; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(0.5f + 0.5f * p.x / (p.z * tan * aspect), 0.5f + 0.5f * p.y / (p.z * tan), p.z);
        }
    }

    public static class GeometryUtility
    {
        /// The six planes of the camera's view volume, normals pointing inward: left, right, bottom, top, near, far.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 pos = t.position, fwd = t.rotation * Vector3.forward, up = t.rotation * Vector3.up, right = t.rotation * Vector3.right;
            float tanV = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), tanH = tanV * camera.aspect;
            return new[]
            {
                new Plane((right + fwd * tanH).normalized, pos),
                new Plane((-right + fwd * tanH).normalized, pos),
                new Plane((up + fwd * tanV).normalized, pos),
                new Plane((-up + fwd * tanV).normalized, pos),
                new Plane(fwd, pos + fwd * camera.nearClipPlane),
                new Plane(-fwd, pos + fwd * camera.farClipPlane),
            };
        }

        /// True when the box is inside or crosses every plane.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal, e = bounds.extents;
                float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
                if (p.GetDistanceToPoint(bounds.center) + reach < 0f) return false;
            }
            return true;
        }
    }
}
