// Stand-ins for UnityEngine.Renderer and its kinds (mesh, skinned, line, trail), MeshFilter, Light and Cloth:
// they keep their settings, materials and meshes and draw nothing.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        Material shared;
        // Whether the material is this renderer's own copy (the engine's per-renderer instance).
        [NonSerialized] bool instanced;

        public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }

        /// Reading it gives this renderer its own copy of the shared material, as the engine does.
        public Material material
        {
            get
            {
                if (!instanced && shared != null) { shared = new Material(shared) { name = shared.name + " (Instance)" }; instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public bool updateWhenOffscreen;

        /// The posed mesh as it is now; the stand-in does no skinning, so it is the mesh at rest.
        public void BakeMesh(Mesh mesh) { if (sharedMesh != null) sharedMesh.CopyTo(mesh); }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] bool owned;

        // Reading mesh gives this filter its own copy of the shared mesh (a new one if it has none), as the engine does.
        public Mesh mesh
        {
            get
            {
                if (!owned)
                {
                    var copy = new Mesh();
                    if (sharedMesh != null) { sharedMesh.CopyTo(copy); copy.name = sharedMesh.name + " Instance"; }
                    sharedMesh = copy;
                    owned = true;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; owned = true; }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
        public float range = 10f;
        public Color color = Color.white;
    }

    public sealed class Cloth : Component
    {
        public bool enabled = true;
    }

    /// The per-draw material overrides of Graphics.DrawMesh; the game passes empty ones.
    public sealed class MaterialPropertyBlock { }

    public static class Graphics
    {
        /// Submits a mesh for one frame's drawing: the stand-in draws nothing.
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex,
            MaterialPropertyBlock properties, bool castShadows, bool receiveShadows) { }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity = 0.01f;
        public static Color ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
