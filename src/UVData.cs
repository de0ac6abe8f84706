using UnityEngine;

/// <summary>
/// Where each voxel material sits on the terrain texture atlas: 16 x 16 square tiles, material m at
/// column m % 16 and row m / 16, counted from the atlas's lower-left corner.
/// </summary>
public static class UVData
{
    public const int TILES_PER_ROW = 16;
    public const float TILE_SIZE = 1f / TILES_PER_ROW;

    // the lower-left corner of each material's tile, indexed by the material byte
    public static readonly Vector2[] uv_offsets_per_mat = BuildOffsets();

    static Vector2[] BuildOffsets()
    {
        Vector2[] offsets = new Vector2[Vox.COUNT];
        for (int m = 0; m < offsets.Length; m++)
        {
            offsets[m] = new Vector2(m % TILES_PER_ROW, m / TILES_PER_ROW) * TILE_SIZE;
        }
        return offsets;
    }
}
