/*
 * Waits for the chunk under this object to become active, then scans one voxel layer per frame
 * downward from two below the water level for an empty voxel. It spawns the prefab at the first
 * one found, under /PREFABS, and removes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using radium;

public class SwimmingSeeder : MonoBehaviour {

	public GameObject prefab;

	TerrainManager terrain;
	TerrainChunk chunk;
	IntVec3 chunkCoord;
	IntVec3 v;
	Transform PREFABS;
	
	void Start () {
		terrain = TerrainManager.instance;
		PREFABS = GameObject.Find("/PREFABS").transform;
		chunkCoord = terrain.WorldSpaceToChunkCoord(transform.position);
		StartCoroutine("SearchForSpot");
	}

	IEnumerator SearchForSpot () {
		while (chunk == null) {
			terrain.chunks_active.TryGetValue(chunkCoord, out chunk);
			yield return null;
		}
		v = new IntVec3(0, terrain.waterBlockLevel-2, 0);
		while (true) {
			CheckSpot();	
			yield return null;
		}
	}

	void CheckSpot () {
		v.x = 0;
		while (v.x < chunk.voxels.width) {
			v.z = 0;
			while (v.z < chunk.voxels.width) {

				if (chunk.voxels.GetVoxel(v) == 0) {
					Vector3 worldPos = chunk.VoxelToWorldSpace( v );
					GameObject spawnedPrefab = Instantiate( prefab, worldPos, Quaternion.identity ) as GameObject;
					spawnedPrefab.SetActive(true);
					spawnedPrefab.transform.parent = PREFABS;
					Destroy(gameObject);
					return; // break out of method altogether
				}
				v.z++;
			}
			v.x++;
		}
		v.y--;
		// The lowest layer scanned is y 2, since the next decrement reaches 1 and ends the search;
		// with waterBlockLevel 40 the scan covers 38 down to 2.
		if (v.y <= 1) {
			Destroy(gameObject);
			return;
		}
	}

}
