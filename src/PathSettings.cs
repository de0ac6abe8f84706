/*
 * Per-path configuration: pathSurface picks the search, minAltitude and maxAltitude bound the y of
 * every accepted cell, and collision lists voxel offsets that the flat and flying searches require
 * to be empty around a cell. LoadCollision fills collision from the source chosen in
 * collisionSource, using colMin/colMax or voxelAsset where needed, and must run before those
 * searches read it.
 */
using UnityEngine;
// Encompases the settings and collision data
[System.Serializable]
public class PathSettings {
    public PathSurface pathSurface;
    [Header("Collision Volume (uses path min/max if null)")]
    public PathCollisionSource collisionSource;
    public radium.IntVec3 colMin;
    public radium.IntVec3 colMax;
    /// <summary>
    /// Both bounds are inclusive: with these defaults y 13 is rejected, while y 14 and y 255 are
    /// accepted.
    /// </summary>
    public int minAltitude = 14;
    public int maxAltitude = 255;
    public TextAsset voxelAsset;   // .bytes format
    [HideInInspector] public radium.IntVec3[] collision;


    public enum PathSurface {
        FLAT,
        STICKY,
        FLYING
    }
    public enum PathCollisionSource {
        MANUAL,
        MINMAX,
        VOXEL_ASSET,
        SINGLE_BLOCK,
        ONE_PLUS_SIX_NEIGHBORS,
        ONE_ABOVE,
    }

    public void LoadCollision() {
        switch (collisionSource) {
            case PathCollisionSource.MANUAL:
                // No processing needed
                break;
            case PathCollisionSource.MINMAX: {
                    // convert min/max into collision array
                    // ex: [0,0]-[0,1] => [0,0,0], [0,1,0]
                    radium.IntVec3 pos = colMin;

                    // Example: colMin (0,0,0) and colMax (1,2,0) give 2 × 3 × 1 = 6 slots, filled
                    // by the loops with z varying fastest.
                    int x_len = System.Math.Abs(colMax.x - colMin.x) + 1;
                    int y_len = System.Math.Abs(colMax.y - colMin.y) + 1;
                    int z_len = System.Math.Abs(colMax.z - colMin.z) + 1;
                    collision = new radium.IntVec3[x_len * y_len * z_len];

                    int count = 0;
                    for (pos.x = colMin.x; pos.x <= colMax.x; pos.x++) {
                        for (pos.y = colMin.y; pos.y <= colMax.y; pos.y++) {
                            for (pos.z = colMin.z; pos.z <= colMax.z; pos.z++) {
                                collision[count] = pos;
                                count++;
                            }
                        }
                    }

                    break;
                }
            case PathCollisionSource.VOXEL_ASSET: {
                    System.Collections.Generic.List<radium.IntVec3> coords = new System.Collections.Generic.List<radium.IntVec3>();

                    // positions are assumed to be relative about 0,0,0
                    byte[] raw = voxelAsset.bytes;
                    // Records are 8 bytes each; a trailing remainder shorter than 8 is dropped by
                    // the integer division, and air records are skipped.
                    int num_voxels = raw.Length / 8;
                    int offset;
                    bool isAir;
                    for (int i = 0; i < num_voxels; i++) {
                        offset = i * 8;
                        radium.IntVec3 coord = GetVoxelCoordFromData(raw, offset, out isAir);
                        if (!isAir) {
                            coords.Add(coord);
                        }
                    }

                    collision = coords.ToArray();

                    break;
                }
            case PathCollisionSource.SINGLE_BLOCK:
                collision = new radium.IntVec3[] { radium.IntVec3.Zero() };

                break;
            case PathCollisionSource.ONE_ABOVE:
                // Only the cell above pos is tested, not pos itself.
                collision = new radium.IntVec3[] { new radium.IntVec3(0, 1, 0) };

                break;
            case PathCollisionSource.ONE_PLUS_SIX_NEIGHBORS:
                collision = new radium.IntVec3[] {radium.IntVec3.Zero(),
            new radium.IntVec3(-1,0,0),
            new radium.IntVec3(1,0,0),
            new radium.IntVec3(0,1,0),
            new radium.IntVec3(0,-1,0),
            new radium.IntVec3(0,0,-1),
            new radium.IntVec3(0,0,1)};
                break;
            default:
                // Reached by any value outside the listed members, such as an integer cast to the
                // enum.
                throw new System.Exception("Unknown collision method");
        }
    }

    // the asset bytes indicate the exact voxel, not the sign/absolute
    public static radium.IntVec3 GetVoxelCoordFromData(byte[] data, int idx, out bool isAir) {
        radium.IntVec3 coord = new radium.IntVec3();
        isAir = false;

        // Layout read here: byte 7 is alpha, bytes 0, 2 and 4 are sign flags and bytes 1, 3 and 5
        // the magnitudes for x, y and z, so each axis spans -255 to 255; e.g. a record starting 1,
        // 3, 0, 2, 0, 0 with nonzero alpha gives (-3, 2, 0).
        byte alpha = data[idx + 7];
        if( alpha == 0 )
        {
            isAir = true;
            return coord;
        }

        byte sign = data[idx];
        coord.x = data[idx + 1];
        coord.x = (sign == 0) ? coord.x : -coord.x;

        sign = data[idx + 2];
        coord.y = data[idx + 3];
        coord.y = (sign == 0) ? coord.y : -coord.y;

        sign = data[idx + 4];
        coord.z = data[idx + 5];
        coord.z = (sign == 0) ? coord.z : -coord.z;

        return coord;
    }
}
