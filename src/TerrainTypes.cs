/*
 * Plain data structs and enums used by terrain code: cave-stamp voxels, pending colliders, voxel
 * edits, fog stamps, grass placements and light nodes. It also holds neighbor directions,
 * placement orientations, and the IVoxelGenerator hook that edits a chunk's voxels for a biome.
 */
using UnityEngine;

public struct CaveStampVoxel
{
    public radium.IntVec3 pos;
    public float distToOrigin;
}

public struct ColliderToAdd
{
    public VoxelContainer voxels;
    public radium.IntVec3 worldCoord;
    public int voxelIndex;
}

public struct EditVoxel
{
    public TerrainChunk chunk;
    public radium.IntVec3 coord;
    public byte material;
}

public struct FogStamp
{
    public radium.IntVec2 offset;
    public Color32 color;
}

public struct GrassLocation
{
    public Vector3 pos;
    public float rot;
    public float rotX;
    public byte model;
    public int lightIdx;
}

public struct LightNode
{
    public radium.IntVec3 pos;
    public int idx;
    public TerrainChunk chunk;
}

/// <summary>
/// Six axis directions, listed positive before negative for each axis.
/// </summary>
public enum Neighbor
{
    POS_X,
    NEG_X,
    POS_Y,
    NEG_Y,
    POS_Z,
    NEG_Z,
}

public enum Orientation
{
    ONTOP,
    BELOW,
    SIDES,
    ANY,
}

public interface IVoxelGenerator
{
    void EditVoxels(Biome biome, TerrainChunk chunk);
}
