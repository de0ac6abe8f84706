using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// Lights a chunk for the lighter thread: open sky lights every air voxel down to the first solid
/// one at full strength, light then spreads through air and transparent voxels losing FALLOFF a
/// step (across the chunk's sides too), and solid voxels on the surface take the light of their
/// brightest open neighbour. Nothing is darker than TerrainChunk.AO_MIN_LEVEL. The chunk's own light
/// is worked out aside and copied in at the end, so the main thread never uploads it half done.
/// </summary>
public class TerrainLightManager
{
    public const byte SUN_LEVEL = 255;
    public const int FALLOFF = 16;

    Queue<LightNode> nodes = new Queue<LightNode>();
    TerrainChunk current;  // the chunk being lit, whose light is in buffer
    byte[] buffer;

    byte[] LightOf(TerrainChunk c)
    {
        return c == current ? buffer : c.voxelLighting;
    }

    // the four sides with the neighbour each leads to, then up and down
    static readonly IntVec3[] steps =
    {
        new IntVec3(-1, 0, 0), new IntVec3(1, 0, 0), new IntVec3(0, 0, -1),
        new IntVec3(0, 0, 1), new IntVec3(0, 1, 0), new IntVec3(0, -1, 0)
    };
    static readonly Neighbor[] sides = { Neighbor.NEG_X, Neighbor.POS_X, Neighbor.NEG_Z, Neighbor.POS_Z };

    static bool LetsLightThrough(byte mat)
    {
        return mat == 0 || Vox.transparent[mat];
    }

    /// <summary>
    /// Clears the chunk's light, lights its sky columns and queues the voxels that light can spread
    /// from: sky voxels beside shade, and the lit open voxels just across its sides.
    /// </summary>
    public void AddSunLights(TerrainChunk chunk)
    {
        VoxelContainer voxels = chunk.voxels;
        current = chunk;
        if (buffer == null || buffer.Length != chunk.voxelLighting.Length) { buffer = new byte[chunk.voxelLighting.Length]; }
        byte[] light = buffer;
        int w = voxels.width;
        int h = voxels.height;
        System.Array.Fill(light, TerrainChunk.AO_MIN_LEVEL);

        // the lowest sky voxel of each column, with a ring of the neighbours' columns around it
        int[,] skyFloor = new int[w + 2, w + 2];
        IntVec3 p = new IntVec3();
        for (int x = -1; x <= w; x++)
        {
            for (int z = -1; z <= w; z++)
            {
                p.Set(x, h - 1, z);
                TerrainChunk c = Resolve(chunk, ref p);
                if (c == null) { skyFloor[x + 1, z + 1] = 0; continue; }
                byte[] raw = c.voxels.rawVoxels;
                int i = c.voxels.PosToIndex(p);
                while (p.y >= 0 && LetsLightThrough(raw[i])) { p.y--; i -= w; }
                skyFloor[x + 1, z + 1] = p.y + 1;
            }
        }

        for (p.x = 0; p.x < w; p.x++)
        {
            for (p.z = 0; p.z < w; p.z++)
            {
                int floor = skyFloor[p.x + 1, p.z + 1];
                int shade = Mathf.Max(Mathf.Max(skyFloor[p.x, p.z + 1], skyFloor[p.x + 2, p.z + 1]),
                                      Mathf.Max(skyFloor[p.x + 1, p.z], skyFloor[p.x + 1, p.z + 2]));
                for (p.y = h - 1; p.y >= floor; p.y--)
                {
                    int idx = TerrainChunk.PosToLightingIdx(p);
                    light[idx] = SUN_LEVEL;
                    // only a sky voxel beside a shaded one has light to pass on
                    if (p.y < shade) { Enqueue(p, idx, chunk); }
                }
            }
        }

        // light already in the neighbours flows back in, so a relit chunk keeps it
        for (int s = 0; s < 4; s++)
        {
            for (int a = 0; a < w; a++)
            {
                for (p.y = 0; p.y < h; p.y++)
                {
                    p.x = s == 0 ? -1 : s == 1 ? w : a;
                    p.z = s == 2 ? -1 : s == 3 ? w : a;
                    TerrainChunk c = chunk.GetChunk(ref p, sides[s]);
                    if (c == null) { break; }
                    int idx = TerrainChunk.PosToLightingIdx(p);
                    if (LightOf(c)[idx] > TerrainChunk.AO_MIN_LEVEL + FALLOFF && LetsLightThrough(c.voxels.GetVoxel(p)))
                    {
                        Enqueue(p, idx, c);
                    }
                }
            }
        }
    }

    public void PropagateLight()
    {
        while (nodes.Count > 0)
        {
            LightNode node = nodes.Dequeue();
            int level = LightOf(node.chunk)[node.idx] - FALLOFF;
            if (level <= TerrainChunk.AO_MIN_LEVEL) { continue; }

            for (int s = 0; s < 6; s++)
            {
                IntVec3 p = node.pos + steps[s];
                if (p.y < 0 || p.y >= node.chunk.voxels.height) { continue; }
                TerrainChunk c = s < 4 ? node.chunk.GetChunk(ref p, sides[s]) : node.chunk;
                if (c == null || !LetsLightThrough(c.voxels.GetVoxel(p))) { continue; }
                int idx = TerrainChunk.PosToLightingIdx(p);
                byte[] light = LightOf(c);
                if (light[idx] < level)
                {
                    light[idx] = (byte)level;
                    Enqueue(p, idx, c);
                }
            }
        }
    }

    /// <summary>
    /// Gives each solid voxel on the surface the light of its brightest open neighbour, so its
    /// faces are as lit as the air in front of them.
    /// </summary>
    public void SetInteriorBlockLighting(TerrainChunk chunk)
    {
        VoxelContainer voxels = chunk.voxels;
        int h = voxels.height;
        for (int i = 0; i < voxels.numVoxels; i++)
        {
            if (!voxels.onSurface[i] || LetsLightThrough(voxels.rawVoxels[i])) { continue; }
            IntVec3 pos = voxels.IndexToPos(i);
            byte best = TerrainChunk.AO_MIN_LEVEL;
            for (int s = 0; s < 6; s++)
            {
                IntVec3 p = pos + steps[s];
                if (p.y < 0 || p.y >= h) { continue; }
                TerrainChunk c = s < 4 ? chunk.GetChunk(ref p, sides[s]) : chunk;
                if (c == null || !LetsLightThrough(c.voxels.GetVoxel(p))) { continue; }
                byte l = LightOf(c)[TerrainChunk.PosToLightingIdx(p)];
                if (l > best) { best = l; }
            }
            buffer[TerrainChunk.PosToLightingIdx(pos)] = best;
        }
        System.Buffer.BlockCopy(buffer, 0, chunk.voxelLighting, 0, buffer.Length);
        current = null;
    }

    void Enqueue(IntVec3 pos, int idx, TerrainChunk chunk)
    {
        LightNode node = new LightNode();
        node.pos = pos;
        node.idx = idx;
        node.chunk = chunk;
        nodes.Enqueue(node);
    }

    // the chunk that holds a position at most one step outside this one (corners included)
    static TerrainChunk Resolve(TerrainChunk chunk, ref IntVec3 p)
    {
        TerrainChunk c = chunk.GetChunk(ref p, p.x < 0 ? Neighbor.NEG_X : Neighbor.POS_X);
        if (c == null) { return null; }
        return c.GetChunk(ref p, p.z < 0 ? Neighbor.NEG_Z : Neighbor.POS_Z);
    }
}
