using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// Applies the terrain edits that TerrainManager queues (EditTerrain, DestroyBlock, BombTerrain) on
/// the main thread: it changes the voxels, sends the touched submeshes (and those of the neighbours
/// that share a changed face) to be remeshed first, queues those chunks to be relit, and throws
/// debris from destroyed blocks. It also holds the blast shapes for each bomb size.
/// </summary>
public class TerrainModifier
{
    public Queue<EditVoxel> voxelsToEdit = new Queue<EditVoxel>();
    public List<VoxelToDestroy> voxelsToDestroy = new List<VoxelToDestroy>();

    // voxels within 1, 2 and 3 voxels of the centre, each pushed away from it (and up)
    public List<ExplosionVoxel> tinyExplosion = Blast(1f, 4f);
    public List<ExplosionVoxel> smallExplosion = Blast(2f, 6f);
    public List<ExplosionVoxel> bigExplosion = Blast(3f, 8f);

    TerrainManager terrain;
    int submeshHeight;
    Dictionary<TerrainChunk, bool[]> touched = new Dictionary<TerrainChunk, bool[]>();

    public TerrainModifier(TerrainManager in_terrain)
    {
        terrain = in_terrain;
        submeshHeight = in_terrain.data.chunkHeight / TerrainData.SUBMESHES;
    }

    static List<ExplosionVoxel> Blast(float radius, float strength)
    {
        List<ExplosionVoxel> list = new List<ExplosionVoxel>();
        int r = Mathf.FloorToInt(radius);
        for (int x = -r; x <= r; x++)
        {
            for (int y = -r; y <= r; y++)
            {
                for (int z = -r; z <= r; z++)
                {
                    Vector3 v = new Vector3(x, y, z);
                    if (v.magnitude > radius) { continue; }
                    ExplosionVoxel e = new ExplosionVoxel();
                    e.offset = new IntVec3(x, y, z);
                    e.impulse = (v.normalized + Vector3.up) * strength;
                    list.Add(e);
                }
            }
        }
        return list;
    }

    public void Update()
    {
        while (voxelsToEdit.Count > 0)
        {
            EditVoxel edit = voxelsToEdit.Dequeue();
            Change(edit.chunk, edit.coord, edit.material);
        }

        for (int i = 0; i < voxelsToDestroy.Count; i++)
        {
            VoxelToDestroy d = voxelsToDestroy[i];
            byte old = Change(d.chunk, d.coord, 0);
            // the same voxel may be queued twice in a frame; only the first finds a block
            if (old != 0 && d.spawnDebris)
            {
                SpawnDebris(d, old);
            }
        }
        voxelsToDestroy.Clear();

        foreach (KeyValuePair<TerrainChunk, bool[]> t in touched)
        {
            terrain.EnqueueMeshUpdate(t.Key, t.Value, true);
            lock (terrain.chunks_waiting_to_light)
            {
                if (!terrain.chunks_waiting_to_light.Contains(t.Key)) { terrain.chunks_waiting_to_light.Add(t.Key); }
            }
        }
        touched.Clear();
    }

    byte Change(TerrainChunk chunk, IntVec3 c, byte material)
    {
        // EditTerrain maps a voxel below 0 to chunk 0 with a negative local coordinate
        if (!chunk.voxels.IsPosInBounds(c)) { return 0; }
        byte old = chunk.voxels.EditVoxel(c, material);
        if (old == material) { return old; }

        int sub = c.y / submeshHeight;
        int w = chunk.voxels.width;
        Touch(chunk, sub);
        // a face between two slices or two chunks belongs to the mesh on either side
        if (c.y % submeshHeight == 0) { Touch(chunk, sub - 1); }
        if (c.y % submeshHeight == submeshHeight - 1) { Touch(chunk, sub + 1); }
        if (c.z == w - 1) { Touch(chunk.fourNeighbors[0], sub); }
        if (c.x == w - 1) { Touch(chunk.fourNeighbors[1], sub); }
        if (c.z == 0) { Touch(chunk.fourNeighbors[2], sub); }
        if (c.x == 0) { Touch(chunk.fourNeighbors[3], sub); }
        return old;
    }

    void Touch(TerrainChunk chunk, int sub)
    {
        if (chunk == null || sub < 0 || sub >= TerrainData.SUBMESHES) { return; }
        bool[] flags;
        if (!touched.TryGetValue(chunk, out flags))
        {
            flags = new bool[TerrainData.SUBMESHES];
            touched[chunk] = flags;
        }
        flags[sub] = true;
    }

    void SpawnDebris(VoxelToDestroy d, byte material)
    {
        if (ObjectPool.instance == null) { return; }
        Vector3 pos = d.chunk.VoxelToWorldSpaceCenter(d.coord);
        GameObject debris = ObjectPool.instance.GetObjectFromPool(PooledType.TERRAIN_DEBRIS, pos, false);
        if (debris == null) { return; }
        debris.transform.rotation = Quaternion.identity;
        debris.transform.localScale = Vector3.one * terrain.voxelSize;
        debris.GetComponent<TerrainDebris>().SetMaterialAndImpulse(material, d.impulse);
        debris.SetActive(true);
    }
}
