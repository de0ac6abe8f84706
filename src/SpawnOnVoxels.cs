/*
 * Spawns copies of a prefab on nearby terrain voxels of chosen types, one at a time on a timer,
 * until a cap is reached. Start turns the chosen Orientation into a list of neighbor offsets. Each
 * time the timer elapses, Update scans a box of voxels around the origin object. The first voxel
 * of a listed type that has a neighbor holding value 0 gets a spawn. That neighbor's orientation
 * byte is copied into every VoxelMovement on the new object, and the parent is the scene's
 * /PREFABS object.
 */
using UnityEngine;
using System.Collections.Generic;
using radium;

public class SpawnOnVoxels : MonoBehaviour {
    public  GameObject spawnOrigin;
    public GameObject objectToSpawn;
    public int maxToSpawn = 10;
    public float secondsPerSpawn;
    public BlockList blocksToSpawnOn;
    public Orientation directionToSpawnOn;
    public IntVec3 spawnBox;
    private int num_spawned;
    private float timeSinceSpawn;
    private TerrainManager terrain;
    private Transform PREFABS;

    /// <summary>
    /// Pairs a neighbor direction with the orientation byte handed to spawned VoxelMovement
    /// components when that neighbor is the one found to hold 0.
    /// </summary>
    private class SpawnOffset
    {
        public IntVec3 dir;
        public byte orientation;

        public SpawnOffset(IntVec3 vec, byte o)
        {
            dir = vec;
            orientation = o;
        }
    }

    /// <summary>
    /// Checked in insertion order, so for ANY and SIDES the earlier entries win when several
    /// neighbors are open.
    /// </summary>
    List<SpawnOffset> offsetsToCheck = new List<SpawnOffset>();

	void Start ()
    {
        terrain = TerrainManager.instance;
        PREFABS = GameObject.Find("/PREFABS").transform;

        // Any Orientation value other than these four leaves the list empty, and then nothing ever
        // spawns.
        switch(directionToSpawnOn)
        {
            case Orientation.ONTOP:
                offsetsToCheck.Add(new SpawnOffset(IntVec3.PosY, 2));
                break;
            case Orientation.BELOW:
                offsetsToCheck.Add(new SpawnOffset(IntVec3.NegY, 3));
                break;
            case Orientation.ANY:
                offsetsToCheck.Add(new SpawnOffset(IntVec3.PosX, 0));
                offsetsToCheck.Add(new SpawnOffset(IntVec3.NegX, 1));
                offsetsToCheck.Add(new SpawnOffset(IntVec3.PosY, 2));
                offsetsToCheck.Add(new SpawnOffset(IntVec3.NegY, 3));
                offsetsToCheck.Add(new SpawnOffset(IntVec3.PosZ, 4));
                offsetsToCheck.Add(new SpawnOffset(IntVec3.NegZ, 5));
                break;
            case Orientation.SIDES:
                offsetsToCheck.Add(new SpawnOffset(IntVec3.PosX, 0));
                offsetsToCheck.Add(new SpawnOffset(IntVec3.NegX, 1));
                offsetsToCheck.Add(new SpawnOffset(IntVec3.PosZ, 4));
                offsetsToCheck.Add(new SpawnOffset(IntVec3.NegZ, 5));
                break;
        }
	}

    void Update()
    {
        // After the cap is hit the component disables itself and zeroes its count, so enabling it
        // again starts a fresh run of maxToSpawn spawns.
        if(num_spawned >= maxToSpawn)
        {
            this.enabled = false;
            num_spawned = 0;
            return;
        }

        timeSinceSpawn += Time.deltaTime;

        if(timeSinceSpawn >= secondsPerSpawn)
        {
            IntVec3 center = terrain.WorldSpaceToWorldVoxel(spawnOrigin.transform.position);

            IntVec3 offset = new IntVec3();
            // Bounds are -spawnBox to spawnBox-1 on each axis, so spawnBox.x = 3 scans x offsets
            // -3..2, six columns; a zero or negative component scans nothing.
            for(offset.x = -spawnBox.x; offset.x < spawnBox.x; offset.x++)
            {
                for (offset.y = -spawnBox.y; offset.y < spawnBox.y; offset.y++)
                {
                    for (offset.z = -spawnBox.z; offset.z < spawnBox.z; offset.z++)
                    {
                        IntVec3 spawnPos = center + offset;
                        byte vox = terrain.GetWorldVoxel(spawnPos);

                        if (blocksToSpawnOn.HasType(vox))
                        {
                            for (int i = 0; i < offsetsToCheck.Count; i++)
                            {
                                // The spawn goes at the matched solid voxel itself, not at the
                                // neighbor that holds 0; that neighbor only decides the
                                // orientation.
                                IntVec3 off = offsetsToCheck[i].dir + spawnPos;
                                if (terrain.GetWorldVoxel(off) == 0)
                                {
                                    GameObject prefab = Instantiate(objectToSpawn, terrain.WorldVoxelToWorldSpace(spawnPos), Quaternion.identity) as GameObject;
                                    prefab.transform.parent = PREFABS;

                                    VoxelMovement[] mov = prefab.GetComponentsInChildren<VoxelMovement>();
                                    for (int j = 0; j < mov.Length; j++)
                                    {
                                        mov[j].orientation = offsetsToCheck[i].orientation;
                                    }

                                    num_spawned++;
                                    // Leaves all four loops at once, so at most one object spawns
                                    // per elapsed interval.
                                    goto exit;
                                }
                            }
                        }
                    }
                }
            }

            // The timer resets even when the scan found no spot, so the next try waits a full
            // interval again.
            exit:
            timeSinceSpawn = 0f;
        }
    }
}
