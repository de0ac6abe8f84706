// Stand-in for UnityEngine.Mesh (continued): MarkDynamic, and the copy that MeshFilter.mesh and BakeMesh make.
namespace UnityEngine
{
    public sealed partial class Mesh
    {
        /// A hint that the mesh changes often: the stand-in has no graphics memory to tune.
        public void MarkDynamic() { }

        internal void CopyTo(Mesh m)
        {
            m.vertices = (Vector3[])vertices.Clone(); m.normals = (Vector3[])normals.Clone(); m.uv = (Vector2[])uv.Clone();
            m.colors = (Color[])colors.Clone(); m.colors32 = (Color32[])colors32.Clone(); m.bounds = bounds;
            m.subMeshCount = subMeshCount;
            for (int i = 0; i < subMeshCount; i++) m.SetTriangles((int[])GetTriangles(i).Clone(), i);
        }
    }
}
