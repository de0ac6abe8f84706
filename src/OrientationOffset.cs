/*
 * Pairs a unit direction with its index in the sticky search's ORIENTATIONS table.
 */
using UnityEngine;

public struct OrientationOffset
{
    public radium.IntVec3 offset;
    public byte orientation;

    public OrientationOffset(radium.IntVec3 vec, byte orient)
    {
        this.offset = vec;
        this.orientation = orient;
    }
}
