/*
 * Places a nest at the centroid of the highest solid voxel layer within a 41 by 41 column around
 * it, then snaps it to a nearby surface. It spawns 10 to 14 ticks half a second apart and then
 * destroys itself. PlaceAtTopOfSpiritTree computes the position and an orientation facing open
 * air, then starts SpawnDarkTicks. SpawnDarkTicks parents each spawn under the PREFABS object and
 * gives every VoxelMovement in it that orientation.
 */
using UnityEngine;
using System.Collections;
using radium;

public class DarkNest : MonoBehaviour
{
	[Header("Dark Tick Spawn Settings")]
	public GameObject objectToSpawn;
	int numTicksToSpawn;
	int numSpawned;
	
	Transform PREFABS;
	
	void Start()
	{
		PREFABS =  GameObject.Find("/PREFABS").transform;

		// Integer Random.Range excludes the upper bound, giving 10 to 14 ticks.
		numTicksToSpawn = Random.Range(10, 15);

		StartCoroutine( PlaceAtTopOfSpiritTree() );
	}

	IEnumerator PlaceAtTopOfSpiritTree()
	{
		TerrainManager terrain = TerrainManager.instance;

		IntVec3 root = terrain.WorldSpaceToWorldVoxel( transform.position );
		// Zeroing y lets scan.y act as an absolute layer height when added to root.
		root.y = 0;

		// scan within the layer to find the max surface & centroid
		IntVec3 scan = IntVec3.Zero();
		scan.y = FindTopSolidLayer(terrain, root);
		
		IntVec3 avg = IntVec3.Zero();
		int numSolidOnThisLayer = 0;

		for(scan.x = -20; scan.x <= 20; scan.x++)
			for(scan.z = -20; scan.z <= 20; scan.z++)
				if(terrain.GetWorldVoxel( root + scan ) != 0)
				{
					avg += scan;
					numSolidOnThisLayer += 1;
				}

		// Averages the solid offsets; for example, solid voxels at x offsets -2 and 4 give a
		// centroid offset of 1.
		avg = new IntVec3( avg.AsVector3()/numSolidOnThisLayer );

		// get world space
		transform.position = terrain.WorldVoxelToWorldSpace( avg + root );

		// get vox
		IntVec3 spawnVox = terrain.WorldSpaceToWorldVoxel( transform.position );

		// find surface, up to 15 blocks
		spawnVox = terrain.FindClosestSurfaceBlock(spawnVox, 15);

		Vector3 spawnPosition = terrain.WorldVoxelToWorldSpace(spawnVox);
		byte spawnDir = VectorToOrientationIndex( terrain.GetDirectionOfAir(spawnVox) );

		StartCoroutine( SpawnDarkTicks( spawnPosition, spawnDir ) );

		yield break;
	}

	int FindTopSolidLayer(TerrainManager terrain, IntVec3 root)
	{
		IntVec3 scan = IntVec3.Zero();
		// Scans layers from 255 downward and returns the first layer holding any solid voxel in
		// the column, or -1 if the column is empty.
		for(scan.y = 255; scan.y >= 0; scan.y--)
		{
			for(scan.x = -20; scan.x <= 20; scan.x++)
				for(scan.z = -20; scan.z <= 20; scan.z++)
					if(terrain.GetWorldVoxel( root + scan ) != 0)
						return scan.y;
		}

		return -1;
	}

	IEnumerator SpawnDarkTicks(Vector3 startPos, byte orientation)
	{
        while(true)
        {
            if(numSpawned >= numTicksToSpawn)
                break;

            numSpawned++;

            GameObject obj = Instantiate(objectToSpawn, startPos, Quaternion.identity) as GameObject;
            obj.transform.parent = PREFABS;

            VoxelMovement[] voxelMovement = obj.GetComponentsInChildren<VoxelMovement>();

            foreach(VoxelMovement mover in voxelMovement)
            {
                mover.orientation = orientation;
            }

            // Waits after every spawn, including the last, before the nest is destroyed.
            yield return new WaitForSeconds(0.5f);
        }

	    Destroy(gameObject);
	    yield break;
	}

	/// <summary>
	/// Maps a unit direction to an orientation, checking x, then y, then z; a zero vector gives 0.
	/// </summary>
	byte VectorToOrientationIndex(IntVec3 vec)
	{
		if (vec.x == 1)
			return (byte)WorldHelper.Orientation.POS_X;
		if (vec.x == -1)
			return (byte)WorldHelper.Orientation.NEG_X;
		if (vec.y == 1)
			return (byte)WorldHelper.Orientation.TOP;
		if (vec.y == -1)
			return (byte)WorldHelper.Orientation.BOTTOM;
		if (vec.z == 1)
			return (byte)WorldHelper.Orientation.POS_Z;
		if (vec.z == -1)
			return (byte)WorldHelper.Orientation.NEG_Z;

		return 0;
	}
}
