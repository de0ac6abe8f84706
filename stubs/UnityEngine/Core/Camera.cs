// Stand-in for UnityEngine.Camera: it keeps its settings and pose and draws nothing.
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                    if (g && g.activeInHierarchy && g.tag == "MainCamera")
                        foreach (Component c in g.components) if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }
    }
}
