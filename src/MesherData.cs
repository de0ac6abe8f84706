using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The scratch lists of one mesher thread, reused for every submesh it builds.
/// </summary>
public class MesherData
{
    public List<Vector3> vertices;
    public List<Vector3> normals;
    public List<Vector2> uvs;
    public List<int> triangles;

    public MesherData(int width, int height)
    {
        // room for one face on every column's top, which most slices need at most
        int faces = width * width;
        vertices = new List<Vector3>(faces * 4);
        normals = new List<Vector3>(faces * 4);
        uvs = new List<Vector2>(faces * 4);
        triangles = new List<int>(faces * 6);
    }

    public void Clear()
    {
        vertices.Clear();
        normals.Clear();
        uvs.Clear();
        triangles.Clear();
    }
}
