public static class WorldHelper
{
    /// <summary>
    /// The face a voxel walker stands on, in the order of AStarSearchSticky.ORIENTATIONS: +x, -x,
    /// up, down, +z, -z.
    /// </summary>
    public enum Orientation
    {
        POS_X,
        NEG_X,
        TOP,
        BOTTOM,
        POS_Z,
        NEG_Z,
    }
}
