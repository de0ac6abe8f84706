using UnityEngine;

public struct PointAndSide
{
    /// <summary>
    /// Unused by the shown code.
    /// </summary>
    public radium.IntVec3 pos; // point on opposite side of block we're 'moving' from
    public radium.IntVec3 side; // side of mov. block that goal block is on

    public PointAndSide(radium.IntVec3 p, radium.IntVec3 s)
    {
        this.pos = p;
        this.side = s;
    }
}
