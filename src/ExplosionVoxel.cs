using UnityEngine;
using radium;

/// <summary>
/// One voxel of a blast, relative to its centre, with the push its debris gets.
/// </summary>
public struct ExplosionVoxel
{
    public IntVec3 offset;
    public Vector3 impulse;
}
