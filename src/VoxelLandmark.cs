/// <summary>
/// Names three kinds of voxel landmark, numbered 0 to 2 in declaration order.
/// </summary>
public enum VoxelLandmark
{
    SPIRIT_TREE,
    QUEST_LANDMARK,
    BOSS_SPAWN,
}
