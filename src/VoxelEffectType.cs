/// <summary>
/// Enumerates four voxel effect types, valued from 0 (FIRE) to 3 (SMALL_ACID).
/// </summary>
public enum VoxelEffectType
{
    FIRE,
    ACID,
    FAST_FIRE,
    SMALL_ACID,
}
