/*
 * Compares IntVec3 values component by component and hashes them with IntVec3's own hash.
 */
using System.Collections.Generic;
using radium;

public class IntVec3EqualityComparer : IEqualityComparer<IntVec3>
{
    public bool Equals(IntVec3 a, IntVec3 b)
    {
        return a.x == b.x && a.y == b.y && a.z == b.z;
    }

    public int GetHashCode(IntVec3 v)
    {
        return v.GetHashCode();
    }
}
