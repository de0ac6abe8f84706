// Stand-in for the UI side of UnityEngine.RectTransform (anchoredPosition3D) and for RectTransformUtility's
// hit test of a screen point against a rectangle on a screen-space overlay canvas.
namespace UnityEngine
{
    public partial class RectTransform
    {
        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }
    }

    public static class RectTransformUtility
    {
        // Without a camera the screen point looks along +z onto the rectangle's plane; the hit, in the
        // rectangle's local space, must lie inside its rect.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            var ray = new Ray(new Vector3(screenPoint.x, screenPoint.y, -100000f), Vector3.forward);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float enter)) return false;
            return rect.rect.Contains(rect.InverseTransformPoint(ray.GetPoint(enter)));
        }
    }
}
