/*
 * Turns special marker voxels left in generated terrain into spawned actor prefabs. Start
 * registers ChunkDone and TerrainDone with the terrain manager and loads three seed prefabs from
 * Resources. ChunkDone queues each chunk that still has unused blocks of interest. Update handles
 * one queued chunk per frame, so the spawning work is spread over frames. Once the terrain reports
 * done and the queue is empty, the component removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using radium;

public class TerrainBlocksOfInterest : MonoBehaviour {
    private Queue<TerrainChunk> chunkQueue;
    private TerrainManager terrain;
    private bool terrainDone;
    private Transform prefabFolder;
    private GameObject treasureSeed;
    private GameObject trapSeed;
    private GameObject enemySeed;

    void Start ()
    {
        chunkQueue = new Queue<TerrainChunk>();
        terrain = TerrainManager.instance;
        terrain.AddCallbackChunkDone(ChunkDone);
        terrain.AddCallbackTerrainDone(TerrainDone);
        prefabFolder = GameObject.Find("/PREFABS").transform;
        treasureSeed = Resources.Load<GameObject>("terrain_prefabs/actors/random_treasure_seed");
        trapSeed = Resources.Load<GameObject>("terrain_prefabs/actors/random_trap_seed");
        enemySeed = Resources.Load<GameObject>("terrain_prefabs/actors/random_enemy_seed");
	}
	
    void Update()
    {
        if(terrainDone && chunkQueue.Count == 0)
        {
            // Destroys only this component, not its GameObject.
            GameObject.Destroy(this);
            return;
        }

        if(chunkQueue.Count == 0)
        {
            return;
        }

        UseBlocksOfInterestInChunk(chunkQueue.Dequeue());
	}

    void UseBlocksOfInterestInChunk(TerrainChunk chunk)
    {
        // Matches by voxel value; positions holding any other value are skipped but still count as
        // used.
        byte TREASURE = (byte)Vox.mat.TREASURE;
        byte TRAP = (byte)Vox.mat.TRAP;
        byte ENEMY = (byte)Vox.mat.ENEMY;
        VoxelContainer voxels = chunk.voxels;

        for(int i = 0; i < chunk.blocksOfInterest.Count; i++)
        {
            IntVec3 vox = chunk.blocksOfInterest[i];
            byte v = voxels.rawVoxels[chunk.voxels.PosToIndex(vox)];
            
            if(v == TREASURE)
            {
                SpawnPrefab(chunk, vox, treasureSeed);
            }
            else if(v == TRAP)
            {
                SpawnPrefab(chunk, vox, trapSeed);
            }
            else if(v == ENEMY)
            {
                SpawnPrefab(chunk, vox, enemySeed);
            }
        }

        // Marking the chunk keeps a later ChunkDone for the same chunk from queueing it again.
        chunk.blocksOfInterestUsed = true;
    }

    void SpawnPrefab(TerrainChunk chunk, IntVec3 block, GameObject prefab)
    {
        IntVec3 worldVoxel = chunk.VoxelToWorldVoxel(block);
        // Clears the marker voxel first so the spawned actor is not embedded in it.
        terrain.EditTerrain(worldVoxel, 0);

        // Drops one voxel so the position math below starts from the voxel underneath the marker.
        block.y--;

        Vector3 worldSpace = chunk.VoxelToWorldSpace(block);
        worldSpace += terrain.data.halfVoxel;
        // With voxel size 1, halfVoxel (0.5,0.5,0.5) and the chunk at the origin, block (4,10,6)
        // becomes (4,9,6), then (4.5,9.5,6.5), then (4.5,10,6.5): centered in x and z at the floor
        // of the cleared voxel.
        worldSpace.y += terrain.data.halfVoxel.y;

        GameObject obj = Instantiate(prefab, worldSpace, Quaternion.identity) as GameObject;
        obj.gameObject.transform.parent = prefabFolder;
        obj.SetActive(true);
    }


    public void ChunkDone(TerrainChunk chunk)
    {
        // Chunks already handled, or with nothing recorded, are never queued.
        if (chunk.blocksOfInterestUsed || chunk.blocksOfInterest.Count <= 0)
        {
            return;
        }

        chunkQueue.Enqueue(chunk);
    }

    public void TerrainDone()
    {
        terrainDone = true;
    }
}
