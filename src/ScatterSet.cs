using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// One kind of scattered voxel model: where it may go (biome colour, height band of the voxel it
/// sits on, that voxel's material, which faces) and how many a level gets.
/// </summary>
public class ScatterSet
{
    public BiomeColor biome = BiomeColor.ANY;
    public int numInLevel;
    public Vector2 heightRange;   // world voxel y of the voxel it sits on, min and max
    public BlockList foundOn = new BlockList();
    public bool replaceAll;       // the model overwrites solid voxels, not only air
    public Orientation orientation = Orientation.ONTOP;

    public List<Direction> directions = new List<Direction>();
    public List<TextAsset> byteFiles = new List<TextAsset>();
    public List<VoxelModel> models = new List<VoxelModel>();

    public void AddAllByteFilesInFolder(string path)
    {
        byteFiles.AddRange(Resources.LoadAll<TextAsset>(path));
    }
}

/// <summary>
/// A set of voxel materials.
/// </summary>
[System.Serializable]
public class BlockList
{
    public Vox.mat[] types = new Vox.mat[0];

    public bool HasType(byte material)
    {
        for (int i = 0; i < types.Length; i++)
        {
            if ((byte)types[i] == material) { return true; }
        }
        return false;
    }
}

/// <summary>
/// One of the six faces of a voxel.
/// </summary>
public struct Direction
{
    public enum Axis { X, Y, Z }

    public Axis axis;
    public int sign;

    public Direction(Axis in_axis, int in_sign)
    {
        axis = in_axis;
        sign = in_sign;
    }

    public IntVec3 AsIntVec3()
    {
        IntVec3 v = new IntVec3();
        v[(int)axis] = sign;
        return v;
    }

    /// <summary>
    /// From a voxel's min corner to the centre of this face, e.g. (0.5, 1, 0.5) * size for +y.
    /// </summary>
    public Vector3 VoxelOffset(float voxelSize)
    {
        Vector3 v = new Vector3(0.5f, 0.5f, 0.5f);
        v[(int)axis] = sign > 0 ? 1f : 0f;
        return v * voxelSize;
    }
}
