using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// The solid voxels of a `.bytes` voxel asset: 8-byte records (sign and size of x, y and z,
/// material, alpha), positions relative to the model's origin; alpha 0 is air and is left out.
/// </summary>
public class VoxelModel
{
    public struct ModelVoxel
    {
        public IntVec3 pos;
        public byte material;
    }

    public List<ModelVoxel> voxels = new List<ModelVoxel>();

    public VoxelModel() { }

    public VoxelModel(TextAsset file)
    {
        LoadVoxels(file);
    }

    public void LoadVoxels(TextAsset file)
    {
        voxels.Clear();
        byte[] raw = file.bytes;
        bool isAir;
        for (int offset = 0; offset + 8 <= raw.Length; offset += 8)
        {
            ModelVoxel v = new ModelVoxel();
            v.pos = PathSettings.GetVoxelCoordFromData(raw, offset, out isAir);
            v.material = raw[offset + 6];
            if (!isAir && v.material != 0) { voxels.Add(v); }
        }
    }

    /// <summary>
    /// Queues every voxel as a terrain edit at worldVoxel + its position (applied on the main thread).
    /// </summary>
    public void StampVoxelsIntoTerrain(IntVec3 worldVoxel)
    {
        TerrainManager terrain = TerrainManager.instance;
        for (int i = 0; i < voxels.Count; i++)
        {
            terrain.EditTerrain(worldVoxel + voxels[i].pos, voxels[i].material);
        }
    }
}
