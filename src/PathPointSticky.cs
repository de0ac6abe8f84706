/*
 * Node of the surface-following search: a voxel position plus a face orientation index, serving as
 * dictionary key, frontier entry and path step; one constructor defaults orientation to TOP.
 */
using UnityEngine;
public struct PathPointSticky
{
    public radium.IntVec3 pos;
    public byte orientation;

    public PathPointSticky (radium.IntVec3 p)
    {
        pos = p;
        this.orientation = (byte)WorldHelper.Orientation.TOP;
    }

    public PathPointSticky(radium.IntVec3 p, byte o)
    {
        pos = p;
        this.orientation = o;
    }

    public static PathPointSticky operator +(PathPointSticky a, radium.IntVec3 b)
    {
        PathPointSticky ret = new PathPointSticky();
        ret.pos.Set(a.pos + b);
        return ret;
    }
}
