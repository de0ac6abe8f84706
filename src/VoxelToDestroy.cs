/// <summary>
/// Pairs a terrain chunk and a voxel coordinate with an impulse vector and a flag for spawning
/// debris.
/// </summary>
public struct VoxelToDestroy
{
    public TerrainChunk chunk;
    public radium.IntVec3 coord;
    public UnityEngine.Vector3 impulse;
    public bool spawnDebris;
}
