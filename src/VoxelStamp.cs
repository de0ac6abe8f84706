/*
 * Holds cave stamp voxels as a fixed array copied from a list.
 */
using UnityEngine;
using System.Collections.Generic;

public struct VoxelStamp
{
    public CaveStampVoxel[] voxels;

    public VoxelStamp(List<CaveStampVoxel> voxelList)
    {
        voxels = voxelList.ToArray();
    }
}
