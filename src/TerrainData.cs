using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// The world's dimensions and its chunks. TerrainManager adds it in Awake when none exists; a scene
/// may place one first to choose the world's size. Chunks are one layer high: the light map of a
/// chunk holds exactly 32 x 256 x 32 voxels.
/// </summary>
public class TerrainData : MonoBehaviour
{
    public static TerrainData instance;

    // each chunk is drawn as this many meshes stacked in y
    public const int SUBMESHES = 8;

    [Header("World")]
    public int chunksAlongX = 32;
    public int chunksAlongZ = 32;
    public float voxelSize = 1f;

    [HideInInspector]
    public int chunksAlongY = 1;
    [HideInInspector]
    public int chunkWidth = 32;
    [HideInInspector]
    public int chunkHeight = 256;
    [HideInInspector]
    public int numChunks;
    [HideInInspector]
    public float invVoxelSize;
    [HideInInspector]
    public IntVec3 chunkDim;
    [HideInInspector]
    public Vector3 invChunkDim; // 1 / chunk size in world units
    [HideInInspector]
    public Vector3 chunkSize;   // chunk size in world units
    [HideInInspector]
    public Vector3 halfVoxel;

    public Material lod0Material;
    public Material lod1Material;
    public Material lod2Material;

    public Dictionary<IntVec3, TerrainChunk> allChunks;
    // chunks whose data is allocated, reset and linked, so the fill thread may take them
    public Dictionary<IntVec3, TerrainChunk> readyChunks;

    void Awake()
    {
        Initialize();
    }

    void OnDestroy()
    {
        if (instance == this) { instance = null; }
    }

    /// <summary>
    /// Works out the derived sizes; calling it again changes nothing.
    /// </summary>
    public void Initialize()
    {
        instance = this;
        numChunks = chunksAlongX * chunksAlongY * chunksAlongZ;
        invVoxelSize = 1f / voxelSize;
        chunkDim = new IntVec3(chunkWidth, chunkHeight, chunkWidth);
        chunkSize = chunkDim.AsVector3() * voxelSize;
        invChunkDim = new Vector3(1f / chunkSize.x, 1f / chunkSize.y, 1f / chunkSize.z);
        halfVoxel = Vector3.one * (voxelSize * 0.5f);

        if (lod0Material == null) { lod0Material = Resources.Load<Material>("materials/terrain_lod0"); }
        if (lod1Material == null) { lod1Material = Resources.Load<Material>("materials/terrain_lod1"); }
        if (lod2Material == null) { lod2Material = Resources.Load<Material>("materials/terrain_lod2"); }
        if (allChunks == null)
        {
            allChunks = new Dictionary<IntVec3, TerrainChunk>(numChunks, new IntVec3EqualityComparer());
            readyChunks = new Dictionary<IntVec3, TerrainChunk>(numChunks, new IntVec3EqualityComparer());
        }
    }

    /// <summary>
    /// Creates every chunk that does not exist yet and empties those that do, then links each
    /// chunk to its neighbours before any is handed out: the generator threads treat a missing
    /// neighbour as finished, so a late link would let a chunk run ahead. Main thread only.
    /// </summary>
    public void ResetAllAllocatedChunks()
    {
        readyChunks.Clear();
        IntVec3 coord = new IntVec3();
        for (coord.x = 0; coord.x < chunksAlongX; coord.x++)
        {
            for (coord.y = 0; coord.y < chunksAlongY; coord.y++)
            {
                for (coord.z = 0; coord.z < chunksAlongZ; coord.z++)
                {
                    TerrainChunk chunk;
                    if (!allChunks.TryGetValue(coord, out chunk))
                    {
                        chunk = new TerrainChunk(coord, this);
                        chunk.AllocateData();
                        allChunks[coord] = chunk;
                    }
                    chunk.ResetChunk();
                }
            }
        }

        foreach (TerrainChunk chunk in allChunks.Values)
        {
            for (int i = 0; i < 4; i++)
            {
                chunk.fourNeighbors[i] = GetChunk(chunk.fourNeighborCoords[i]);
                chunk.voxels.fourNeighbors[i] = chunk.fourNeighbors[i] == null ? null : chunk.fourNeighbors[i].voxels;
            }
            for (int i = 0; i < 8; i++)
            {
                chunk.eightNeighbors[i] = GetChunk(chunk.eightNeighborCoords[i]);
                chunk.voxels.eightNeighbors[i] = chunk.eightNeighbors[i] == null ? null : chunk.eightNeighbors[i].voxels;
            }
        }

        foreach (KeyValuePair<IntVec3, TerrainChunk> pair in allChunks)
        {
            readyChunks[pair.Key] = pair.Value;
        }
    }

    TerrainChunk GetChunk(IntVec3 coord)
    {
        TerrainChunk chunk;
        allChunks.TryGetValue(coord, out chunk);
        return chunk;
    }
}
