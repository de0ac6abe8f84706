/*
 * Waits for the chunk under this object to become active, then scans one voxel layer per frame
 * from y 255 downward for any non-empty voxel. On a hit it spawns the prefab five units above a
 * random column of that layer, parents it under /PREFABS and removes itself. If no layer above y
 * 26 has a hit, it removes itself without spawning.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using radium;

public class FlyingSeeder : MonoBehaviour {

	public GameObject prefab;

	TerrainManager terrain;
	TerrainChunk chunk;
	IntVec3 chunkCoord;
	IntVec3 scanPos;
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
		scanPos = new IntVec3(0, 255, 0);
		while (true) {
			CheckSpot();	
			yield return null;
		}
	}

	void CheckSpot () {
		scanPos.x = 0;
		while (scanPos.x < chunk.voxels.width) {
			scanPos.z = 0;
			while (scanPos.z < chunk.voxels.width) {
				byte vox = chunk.voxels.GetVoxel(scanPos);
				if (vox != 0) {
					// x and z are redrawn in 4..width-5, so only the layer of the found voxel
					// carries over into the spawn position.
					scanPos.x = UnityEngine.Random.Range(4, chunk.voxels.width - 4);
					scanPos.z = UnityEngine.Random.Range(4, chunk.voxels.width - 4);
					Vector3 worldPos = chunk.VoxelToWorldSpace(scanPos);
					worldPos.y += 5f;
					GameObject spawnedPrefab = Instantiate(prefab, worldPos, Quaternion.identity) as GameObject;
					spawnedPrefab.SetActive(true);
					spawnedPrefab.transform.parent = PREFABS;
					Destroy(gameObject);
					return; // break out of method altogether
				}
				scanPos.z++;
			}
			scanPos.x++;
		}
		scanPos.y--;
		if (scanPos.y <= 25) {
			Destroy(gameObject);
			return;
		}
	}

}
