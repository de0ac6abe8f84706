using radium;

/// <summary>
/// An offset from a search origin with its shell distance; searches sort these nearest first.
/// </summary>
public struct SearchVoxel
{
    public IntVec3 offset;
    public int distance;

    public SearchVoxel(IntVec3 in_offset, int in_distance)
    {
        offset = in_offset;
        distance = in_distance;
    }

    public int CompareTo(SearchVoxel other)
    {
        return distance.CompareTo(other.distance);
    }
}
