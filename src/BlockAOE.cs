/*
 * Places pooled block objects on the top terrain blocks inside a sphere around a world point,
 * plays a fire sound, and briefly lights the placed blocks. Fire relies on fields that Start sets
 * up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using radium;

public class BlockAOE : MonoBehaviour {

	public PooledType blockPrefab;
	public int radius = 6;
	private List<IntVec3> blockLocations;
	private IntVec3 origin;
	private IntVec3 size;
	private TerrainManager terrain;
	private ObjectPool pool;
	public FadeLightOnOff lightFader;
	private Vector3 lightPosition;

	[Header("Audio")]
	public float maxDistance = 80f;
	public float fireVolume = 1f;
	public AudioClip fireClip;
	private AudioSource source;


	void Start() {
		terrain = TerrainManager.instance;
		blockLocations = new List<IntVec3>(32);
		lightFader.lightToFade.enabled = false;
		pool = ObjectPool.instance;
		size = new IntVec3(radius, radius, radius);

		source = gameObject.AddComponent<AudioSource>();
		source.volume = 1;
		source.maxDistance = maxDistance;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.spatialBlend = 1f;
	}
	

	public void Fire(Vector3 worldPos) {
		gameObject.transform.position = worldPos;
		source.PlayOneShot(fireClip, fireVolume);

		origin = terrain.WorldSpaceToWorldVoxel(worldPos);
		IntVec3 min = origin - size;
		IntVec3 max = origin + size;
		terrain.GetTopBlocksInBox(min, max, ref blockLocations);
		lightPosition = Vector3.zero;

		int sqrRad = radius * radius;
		float count = 0f;
		for(int i = 0; i < blockLocations.Count; i++) {
			// Squared distance must be strictly below radius squared: with radius 6, an offset of
			// (4,4,0) gives 32 and is kept, while (6,0,0) gives 36 and is skipped.
			if(blockLocations[i].SqDistanceTo(origin) < sqrRad) {
				GameObject b = pool.GetObjectFromPool(blockPrefab);
				b.transform.position = terrain.WorldVoxelToWorldSpace(blockLocations[i]);
				lightPosition += b.transform.position;
				count++;
			}
		}

		// Only when a block was placed is the light moved to the blocks' mean position, raised 4
		// units, and shown for 3 seconds.
		if(count > 0) {
			lightPosition /= count;
			lightPosition.y += 4f;
			StartCoroutine(FlickerLight());
		}

	}

	IEnumerator FlickerLight() {
		lightFader.lightToFade.transform.position = lightPosition;
		lightFader.TurnOn();
		yield return new WaitForSeconds(3f);
		lightFader.TurnOff();
	}

}
