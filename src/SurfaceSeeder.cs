/*
 * Finds a spot in the chunk under this object where a prefab fits against a floor, ceiling or
 * wall, spawns it there and removes itself. Awake turns the footprint settings into per-direction
 * lists of offsets that must be solid or empty, and shuffles the allowed altitudes. Update waits
 * for the chunk to become active and then tests one shuffled layer per frame. Each voxel in that
 * layer whose Vox.ground entry is true is checked against every enabled direction, and the first
 * match spawns the prefab. Exhausting all layers removes the object without spawning.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using radium;

public class SurfaceSeeder : MonoBehaviour {

	[Header("Prefab To Spawn")]
	public GameObject prefab;

	[Header("Surfaces To Spawn On")]
	public bool spawnOnFloor = true;
	public bool orientToSurface = false;
	public bool spawnOnCeiling = false;
	public bool spawnOnWalls = false;

	[Header("Altitude Range in Blocks")]
	public int minAltitude = 13;
	public int maxAltitude = 255;

	[Header("Area That Must Be Clear")]
	[Range(1,15)] public int footprintRadius = 1;
	[Range(2,15)] public int footprintHeight = 3;

	TerrainManager terrain;
	TerrainChunk chunk = null;
	VoxelContainer voxels;
	IntVec3 chunkCoord;
	int currentSlice = 0;
	Transform PREFABS;

	List<SearchArea> searchAreas;

	/// <summary>
	/// One surface orientation: solid holds offsets from the tested voxel that must be filled,
	/// clear holds those that must be empty, and normal is the direction the prefab faces out of
	/// the surface.
	/// </summary>
	class SearchArea {
		public Vector3 normal;
		public List<IntVec3> clear;
		public List<IntVec3> solid;

		public SearchArea (Vector3 n) {
			normal = n;
			clear = new List<IntVec3>();
			solid = new List<IntVec3>();
		}
	}

	/// <summary>
	/// Shuffled altitudes; currentSlice indexes the next one to test.
	/// </summary>
	int[] randSlices;

	void Awake () {
		// Runs with the inspector values as they are in Awake, so changing the surface flags or
		// footprint later has no effect on the offsets.
		GenerateOffsetsToCheck();

		// Clamped before the slices are drawn, so that no slice is checked with clear offsets above
		// the top of the chunk.
		maxAltitude = Mathf.Min(252, maxAltitude);
		minAltitude = Mathf.Max(0, minAltitude);

		// generate random order of y slices to check:
		randSlices = Enumerable.Range(minAltitude, maxAltitude - minAltitude).ToArray();
		RandomizeArray(randSlices);
		currentSlice = 0;
	}

	void Start () {
		terrain = TerrainManager.instance;
		PREFABS = GameObject.Find("/PREFABS").transform;
		chunkCoord = terrain.WorldSpaceToChunkCoord(transform.position);
	}

	void Update () {
		if (chunk == null) {
			if (terrain.chunks_active.TryGetValue(chunkCoord, out chunk)) {
				voxels = chunk.voxels;
			}
			else {
				return;
			}
		}
		CheckNextChunkSlice();

	}
	
	void CheckNextChunkSlice () {
		// The footprintHeight margin on each side keeps the wall tunnel offsets, which reach
		// footprintHeight voxels sideways, inside this chunk's voxel array.
		int w = voxels.width - footprintHeight;
		IntVec3 testedSurfaceVoxel = new IntVec3 ();
		testedSurfaceVoxel.y = randSlices[currentSlice];
		testedSurfaceVoxel.x = footprintHeight;
		while (testedSurfaceVoxel.x < w) {
			testedSurfaceVoxel.z = footprintHeight;
			while (testedSurfaceVoxel.z < w) {
				if (!Vox.ground[voxels.GetVoxel(testedSurfaceVoxel)]) {
					testedSurfaceVoxel.z ++;
					continue;
				}

				for (int i = 0; i < searchAreas.Count; i++) {
					if (SpawnOnWall(testedSurfaceVoxel, searchAreas[i])) {
						return;
					}
				}

				testedSurfaceVoxel.z ++;
			}
			testedSurfaceVoxel.x ++;
		}

		// we got here, so we did not spawn a prefab. continue to the next slice.
		currentSlice++;

		// destroy if we've exhausted our possibilities
		if (currentSlice >= randSlices.Length) {
			Destroy(gameObject);
		}
	}

	bool SpawnOnWall (IntVec3 voxelPosToCheck, SearchArea searchArea) {
		// check solid
		for (int i = 0; i < searchArea.solid.Count; i++) {
			if (voxels.GetVoxel(voxelPosToCheck + searchArea.solid[i]) == 0) {
				return false;
			}
		}
		for (int i = 0; i < searchArea.clear.Count; i++) {
			if (voxels.GetVoxel(voxelPosToCheck + searchArea.clear[i]) != 0) {
				return false;
			}
		}

		// Starts at the voxel centre and moves half a voxel along the normal, which places the
		// prefab on the face of the surface voxel.
		Vector3 worldPos = chunk.VoxelToWorldSpaceCenter(voxelPosToCheck) + searchArea.normal * terrain.voxelSize * 0.5f;
		GameObject spawnedPrefab = Instantiate(prefab, worldPos, Quaternion.identity) as GameObject;
		spawnedPrefab.transform.parent = PREFABS;
		if (orientToSurface) spawnedPrefab.transform.rotation = Quaternion.FromToRotation(Vector3.up, searchArea.normal);
		spawnedPrefab.SetActive(true);
		Destroy(gameObject);
		return true;
	}

	void GenerateOffsetsToCheck () {
		SearchArea right = new SearchArea(Vector3.right);
		SearchArea left = new SearchArea(-Vector3.right);
		SearchArea forward = new SearchArea(Vector3.forward);
		SearchArea back = new SearchArea(-Vector3.forward);
		SearchArea floor = new SearchArea(Vector3.up);
		SearchArea ceiling = new SearchArea(-Vector3.up);

		int radius = footprintRadius;
		int tunnelDepth = footprintHeight;
		// j and k run from -radius to radius - 1, so the footprint is 2r by 2r and shifted toward
		// the negative side. With radius 1 and height 3, the floor gets 4 solid offsets at y 0 and
		// 12 clear offsets at y 1..3.
		for (int j = -radius; j < radius; j++) {
			for (int k = -radius; k < radius; k++) {
				if (spawnOnWalls) {
					right.solid.Add(new IntVec3(0, j, k));
					left.solid.Add(new IntVec3(0, j, k));
					forward.solid.Add(new IntVec3(j, k, 0));
					back.solid.Add(new IntVec3(j, k, 0));
				}
				if (spawnOnFloor) floor.solid.Add(new IntVec3(j, 0, k));
				if (spawnOnCeiling) ceiling.solid.Add(new IntVec3(j, 0, k));

				for (int i = 1; i <= tunnelDepth; i++) {
					if (spawnOnWalls) {
						right.clear.Add(new IntVec3(i, j, k));
						left.clear.Add(new IntVec3(-i, j, k));
						forward.clear.Add(new IntVec3(j, k, i));
						back.clear.Add(new IntVec3(j, k, -i));
					}
					if (spawnOnFloor) floor.clear.Add(new IntVec3(j, i, k));
					if (spawnOnCeiling) ceiling.clear.Add(new IntVec3(j, -i, k));
				}
			}
		}

		searchAreas = new List<SearchArea>();
		if (spawnOnWalls) {
			searchAreas.Add(right);
			searchAreas.Add(left);
			searchAreas.Add(forward);
			searchAreas.Add(back);
		}
		if (spawnOnFloor) {
			searchAreas.Add(floor);
		}
		if (spawnOnCeiling) {
			searchAreas.Add(ceiling);
		}
	}

	void RandomizeArray(int[] array) {
	    for (int i = array.Length - 1; i > 0; i--) {
	        int j = UnityEngine.Random.Range(0, i);
	        int temp = array[i];
	        array[i] = array[j];
	        array[j] = temp;
	    }
	}

}
