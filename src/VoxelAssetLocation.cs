/// <summary>
/// Locates a voxel asset by its integer grid position, scatter set and model index.
/// </summary>
public struct VoxelAssetLocation
{
    public radium.IntVec3 pos;
    public ScatterSet set;
    public int model_idx;
}
