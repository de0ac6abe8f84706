// Stand-in for UnityEngine.Mesh: it keeps its arrays and submeshes and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Mesh : Object
    {
        /// <summary>
        /// These plain fields hand back the stored array itself, so changing it in place changes
        /// the mesh; Unity's properties return a copy.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Color32[] colors32 = new Color32[0];
        readonly List<int[]> submeshes = new List<int[]> { new int[0] };
        public Bounds bounds;

        public int subMeshCount
        {
            get { return submeshes.Count; }
            set { while (submeshes.Count < value) submeshes.Add(new int[0]); if (submeshes.Count > value) submeshes.RemoveRange(value, submeshes.Count - value); }
        }
        public int[] triangles
        {
            get { var all = new List<int>(); foreach (int[] s in submeshes) all.AddRange(s); return all.ToArray(); }
            set { submeshes.Clear(); submeshes.Add(value ?? new int[0]); }
        }
        public int vertexCount { get { return vertices.Length; } }

        public void SetTriangles(int[] triangles, int submesh) { subMeshCount = System.Math.Max(subMeshCount, submesh + 1); submeshes[submesh] = triangles; }
        public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles.ToArray(), submesh); }
        public int[] GetTriangles(int submesh) { return submeshes[submesh]; }
        public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
        /// <summary>
        /// Channels other than 0 are ignored here; Unity keeps them as further UV sets.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> v) { if (channel == 0) uv = v.ToArray(); }
        public void SetColors(List<Color> c) { colors = c.ToArray(); }
        public void SetColors(List<Color32> c) { colors32 = c.ToArray(); }
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; submeshes.Clear(); submeshes.Add(new int[0]); }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (Vector3 v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            foreach (int[] tris in submeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    Vector3 f = Vector3.Cross(vertices[tris[i + 1]] - vertices[tris[i]], vertices[tris[i + 2]] - vertices[tris[i]]);
                    n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
    }
}
