using UnityEngine;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Places the grass tufts of near (LOD 0) chunks from the spots the mesher picked
/// (chunk.grassLocations): one of NUM_SETS tuft models each, turned and tilted as picked, only where
/// the voxel above is open, and sized by the light there. Rebuilt when the chunk's grass changes.
/// </summary>
public class GrassScatter : MonoBehaviour
{
    public const int NUM_SETS = 4;

    public Mesh[] grassMeshes = new Mesh[NUM_SETS];
    public Material grassMaterial;
    public float grassSize = 1f;

    // per chunk, the tufts of each model
    public Dictionary<TerrainChunk, List<Matrix4x4>[]> grass = new Dictionary<TerrainChunk, List<Matrix4x4>[]>();

    void Update()
    {
        TerrainManager terrain = TerrainManager.instance;
        if (terrain == null || terrain.visibleChunks == null) { return; }

        foreach (TerrainChunk chunk in terrain.visibleChunks)
        {
            if (chunk.lodLevel != 0) { continue; }
            if (chunk.grassMeshNeedsUpdated || !grass.ContainsKey(chunk))
            {
                // a mesher thread may be rewriting the spots; try again next frame
                if (!Monitor.TryEnter(chunk.meshLock)) { continue; }
                try { grass[chunk] = PlaceGrass(chunk, terrain.voxelSize); }
                finally { Monitor.Exit(chunk.meshLock); }
                chunk.grassMeshNeedsUpdated = false;
            }

            List<Matrix4x4>[] sets = grass[chunk];
            for (int s = 0; s < NUM_SETS; s++)
            {
                if (grassMeshes[s] == null) { continue; }
                foreach (Matrix4x4 m in sets[s])
                {
                    Graphics.DrawMesh(grassMeshes[s], m, grassMaterial, 15, null, 0, null, false, true);
                }
            }
        }
    }

    List<Matrix4x4>[] PlaceGrass(TerrainChunk chunk, float voxelSize)
    {
        List<Matrix4x4>[] sets = new List<Matrix4x4>[NUM_SETS];
        for (int s = 0; s < NUM_SETS; s++) { sets[s] = new List<Matrix4x4>(); }

        foreach (GrassLocation g in chunk.grassLocations)
        {
            radium.IntVec3 above = chunk.WorldSpaceToLocalVoxel(g.pos + Vector3.up * (voxelSize * 0.5f));
            if (above.y < chunk.voxels.height && chunk.voxels.GetVoxel(above) != 0) { continue; }
            // the top layer's index lies past the light map: open sky there
            float light = g.lightIdx < chunk.voxelLighting.Length ? chunk.voxelLighting[g.lightIdx] / 255f : 1f;
            Quaternion rot = Quaternion.Euler(g.rotX, g.rot, 0f);
            sets[g.model].Add(Matrix4x4.TRS(g.pos, rot, Vector3.one * (grassSize * voxelSize * (0.5f + 0.5f * light))));
        }
        return sets;
    }
}
