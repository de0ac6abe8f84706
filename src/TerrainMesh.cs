using UnityEngine;
using radium;

/// <summary>
/// The mesh of one horizontal slice of a chunk, rows yStart to yStart + height - 1, in the chunk's
/// own space. Every side of a solid voxel that faces air, or a transparent voxel of another
/// material, gets a square face; the voxels across the chunk's sides are read from its neighbours.
/// A mesher thread builds the arrays (GenerateMeshData), the main thread hands them to the Mesh
/// (SetMeshData).
/// </summary>
public class TerrainMesh
{
    public bool is_empty = true;
    public Mesh mesh;

    TerrainChunk chunk;
    VoxelContainer voxels;
    int width;
    int height;
    int yStart;
    int index; // which submesh of the chunk this is
    float voxelSize;

    Vector3[] vertices = new Vector3[0];
    Vector3[] normals = new Vector3[0];
    Vector2[] uvs = new Vector2[0];
    int[] triangles = new int[0];

    // the six faces in the order -x, +x, -y, +y, -z, +z: the step to the voxel the face looks at,
    // and the face's corners on the unit cube, clockwise seen from outside
    static readonly IntVec3[] steps =
    {
        new IntVec3(-1, 0, 0), new IntVec3(1, 0, 0), new IntVec3(0, -1, 0),
        new IntVec3(0, 1, 0), new IntVec3(0, 0, -1), new IntVec3(0, 0, 1)
    };
    static readonly Vector3[][] corners =
    {
        new[] { new Vector3(0, 0, 1), new Vector3(0, 1, 1), new Vector3(0, 1, 0), new Vector3(0, 0, 0) },
        new[] { new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(1, 1, 1), new Vector3(1, 0, 1) },
        new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 0, 1), new Vector3(0, 0, 1) },
        new[] { new Vector3(0, 1, 0), new Vector3(0, 1, 1), new Vector3(1, 1, 1), new Vector3(1, 1, 0) },
        new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0) },
        new[] { new Vector3(1, 0, 1), new Vector3(1, 1, 1), new Vector3(0, 1, 1), new Vector3(0, 0, 1) }
    };
    static readonly Vector2[] cornerUVs = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };

    public TerrainMesh(TerrainChunk in_chunk, int in_width, int in_height, int in_yStart, float in_voxelSize, VoxelContainer in_voxels)
    {
        chunk = in_chunk;
        width = in_width;
        height = in_height;
        yStart = in_yStart;
        index = in_yStart / in_height;
        voxelSize = in_voxelSize;
        voxels = in_voxels;
        mesh = new Mesh();
    }

    // worker thread: called under the chunk's meshLock
    public void GenerateMeshData(MesherData md)
    {
        md.Clear();
        IntVec3 p = new IntVec3();
        for (p.z = 0; p.z < width; p.z++)
        {
            for (p.y = yStart; p.y < yStart + height; p.y++)
            {
                for (p.x = 0; p.x < width; p.x++)
                {
                    byte mat = voxels.rawVoxels[voxels.PosToIndex(p)];
                    if (mat == 0) { continue; }

                    for (int f = 0; f < 6; f++)
                    {
                        // the underside of the world is never seen
                        if (f == 2 && p.y == 0) { continue; }
                        byte next = voxels.GetVoxelOuterFour(p + steps[f]);
                        if (next != 0 && (next == mat || !Vox.transparent[next])) { continue; }
                        AddFace(md, p, f, mat);
                    }
                }
            }
        }

        vertices = md.vertices.ToArray();
        normals = md.normals.ToArray();
        uvs = md.uvs.ToArray();
        triangles = md.triangles.ToArray();
    }

    void AddFace(MesherData md, IntVec3 p, int f, byte mat)
    {
        int first = md.vertices.Count;
        Vector3 origin = p.AsVector3();
        Vector3 normal = steps[f].AsVector3();
        Vector2 tile = UVData.uv_offsets_per_mat[mat];
        for (int i = 0; i < 4; i++)
        {
            md.vertices.Add((origin + corners[f][i]) * voxelSize);
            md.normals.Add(normal);
            md.uvs.Add(tile + cornerUVs[i] * UVData.TILE_SIZE);
        }
        md.triangles.Add(first);
        md.triangles.Add(first + 1);
        md.triangles.Add(first + 2);
        md.triangles.Add(first);
        md.triangles.Add(first + 2);
        md.triangles.Add(first + 3);
    }

    // main thread
    public void SetMeshData()
    {
        lock (chunk.meshLock)
        {
            mesh.Clear();
            mesh.vertices = vertices;
            mesh.normals = normals;
            mesh.uv = uvs;
            mesh.triangles = triangles;
            mesh.RecalculateBounds();
            is_empty = triangles.Length == 0;
        }

        chunk.submeshEmpty[index] = is_empty;
        bool empty = true;
        for (int i = 0; i < chunk.submeshEmpty.Length; i++)
        {
            empty &= chunk.submeshEmpty[i];
        }
        chunk.isEmpty = empty;
    }
}
