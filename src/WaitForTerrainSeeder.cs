/*
 * Polls every half second until the chunk under this object is active, then spawns the prefab at
 * this object's position under /PREFABS and removes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using radium;

public class WaitForTerrainSeeder : MonoBehaviour {

	public GameObject prefab;
	TerrainManager terrain;
	TerrainChunk chunk;
	IntVec3 chunkCoord;
	IntVec3 v;
	
	void Start () {
		terrain = TerrainManager.instance;
		chunkCoord = terrain.WorldSpaceToChunkCoord(transform.position);
		StartCoroutine( SearchForSpot() );
	}

	IEnumerator SearchForSpot () {
		while (true) {
			terrain.chunks_active.TryGetValue(chunkCoord, out chunk);
			if (chunk == null) {
				yield return new WaitForSeconds(0.5f);
			}
			else {
				Transform prefabs = GameObject.Find("/PREFABS").transform;
				GameObject obj = Instantiate( prefab, transform.position, Quaternion.identity ) as GameObject;
				obj.transform.parent = prefabs;
				obj.SetActive(true);
				Destroy(gameObject);
				// Without this the loop would repeat at once without yielding, spawning again on
				// every pass.
				yield break;
			}
		}
	}

}
