using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// Hangs vines under the foliage of chunks once they are lit (the lighter thread queues them in
/// chunks). Each chunk is dressed once, the same way for the same world seed, one chunk a frame;
/// near chunks draw theirs.
/// </summary>
public class VineGenerator : MonoBehaviour
{
    public Queue<TerrainChunk> chunks;

    [Header("Vines")]
    public Mesh vineMesh;
    public Material vineMaterial;
    [Range(0, 1)]
    public float chance = 0.15f;
    public int maxLength = 6;

    // one matrix a vine voxel: a vine of length 3 is three stacked pieces
    public Dictionary<TerrainChunk, List<Matrix4x4>> vines = new Dictionary<TerrainChunk, List<Matrix4x4>>();

    TerrainManager terrain;

    void Awake()
    {
        chunks = new Queue<TerrainChunk>();
        terrain = GetComponent<TerrainManager>();
    }

    void Update()
    {
        TerrainChunk chunk = null;
        lock (chunks)
        {
            while (chunks.Count > 0 && chunk == null)
            {
                chunk = chunks.Dequeue();
                if (chunk.hasVines) { chunk = null; }
            }
        }
        if (chunk != null)
        {
            chunk.hasVines = true;
            vines[chunk] = GrowVines(chunk);
        }

        if (vineMesh == null) { return; }
        foreach (KeyValuePair<TerrainChunk, List<Matrix4x4>> pair in vines)
        {
            if (pair.Key.lodLevel != 0 || !terrain.chunks_active.ContainsKey(pair.Key.chunkCoord)) { continue; }
            foreach (Matrix4x4 m in pair.Value)
            {
                Graphics.DrawMesh(vineMesh, m, vineMaterial, 15, null, 0, null, false, true);
            }
        }
    }

    List<Matrix4x4> GrowVines(TerrainChunk chunk)
    {
        List<Matrix4x4> list = new List<Matrix4x4>();
        VoxelContainer voxels = chunk.voxels;
        System.Random rnd = new System.Random(terrain.seed + chunk.chunkCoord.GetHashCode());
        float size = terrain.voxelSize;
        IntVec3 p = new IntVec3();
        for (p.z = 0; p.z < voxels.width; p.z++)
        {
            for (p.y = 1; p.y < voxels.height; p.y++)
            {
                for (p.x = 0; p.x < voxels.width; p.x++)
                {
                    byte mat = voxels.GetVoxel(p);
                    if (mat == 0 || !Vox.transparent[mat] || rnd.NextDouble() >= chance) { continue; }
                    // down through the air under the foliage
                    int length = rnd.Next(2, maxLength + 1);
                    IntVec3 v = p;
                    for (int i = 0; i < length; i++)
                    {
                        v.y--;
                        if (v.y <= 0 || voxels.GetVoxel(v) != 0) { break; }
                        list.Add(Matrix4x4.TRS(chunk.VoxelToWorldSpace(v), Quaternion.identity, Vector3.one * size));
                    }
                }
            }
        }
        return list;
    }
}
