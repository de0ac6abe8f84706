/*
 * Each frame tries one random voxel of the assigned chunk as a seat for a multiblock prefab. On
 * the first candidate that passes, it spawns the prefab under /PREFABS and removes itself. A
 * candidate passes when its material is in foundOn, one of the prefab's allowed directions leads
 * to an air neighbour, and the whole min..max box around that neighbour is air in world terms.
 * chunk must be set before Start, which derives the chunk's voxel origin and the height range from
 * it and from the prefab settings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using radium;

public class PrefabSeeder : MonoBehaviour {

	public TerrainPrefabSeedSettings prefab;
	public TerrainChunk chunk;
	public TerrainManager terrain;
	public BlockList foundOn;

	IntVec3 candidate = new IntVec3();
	IntVec3 neighbour = new IntVec3();
	IntVec3 start = new IntVec3();
	IntVec3 end = new IntVec3();
	IntVec3 chunk_origin;
	IntVec3 airVoxelWorld = new IntVec3();
	IntVec3 t = new IntVec3();
	Vector3 pos;
	int chunkWidth;
	VoxelContainer voxels;
	byte air, mat;
	int y_min, y_max;
	Transform PREFABS;
	
	void Start () {
		terrain = TerrainManager.instance;
		chunk_origin = (chunk.chunkCoord * terrain.data.chunkWidth);
		chunkWidth = chunk.voxels.width;
		voxels = chunk.voxels;

		// heightRange is truncated to ints and Random.Range excludes its upper int bound, so
		// (10.7, 40.2) samples y 10..39.
		y_min = (int)prefab.heightRange.x;
		y_max = (int)prefab.heightRange.y;

		PREFABS = GameObject.Find("/PREFABS").transform;
		StartCoroutine("SearchForSpot");
		
	}

	void ResetPoolState () {

	}

	IEnumerator SearchForSpot () {
		while (true) {
			CheckSpot();
			yield return null;
		}
	}

	void CheckSpot () {
		candidate.Set(UnityEngine.Random.Range(0, chunkWidth), UnityEngine.Random.Range(y_min, y_max), UnityEngine.Random.Range(0, chunkWidth));
		mat = voxels.GetVoxel(candidate);
		if (!foundOn.HasType(mat)) return;

		bool freeSpot = false;
		Direction orientation = new Direction();
		// Directions are tried in list order and the first one with air wins, which fixes the
		// prefab's orientation.
		foreach (Direction dir in prefab.directions) {
			neighbour = candidate + dir.AsIntVec3();
			if (voxels.GetVoxelOuterFour(neighbour) == air) {
				freeSpot = true;
				orientation = dir;
				break;
			}
		}
		if (!freeSpot) {
			return;
		}

		// airVoxelWorld is the air voxel next to the chosen surface, in world voxel coordinates, so the
		// footprint check can cross chunk borders.
		airVoxelWorld = chunk_origin + candidate + orientation.AsIntVec3();
		start = airVoxelWorld + prefab.min;
		end = airVoxelWorld +prefab.max;

		t.x = start.x;
		while (t.x <= end.x) {
			t.y = start.y;
			while (t.y <= end.y) {
				t.z = start.z;
				while (t.z <= end.z) {
					if (terrain.GetWorldVoxel(t) != air) {
						// multiblock footprint is not free
						return;
					}
					t.z++;
				}
				t.y++;
			}
			t.x++;
		}

		// found a free spot, let's place this prefab!
		Vector3 o_offset = orientation.VoxelOffset(terrain.voxelSize);
		pos = chunk.VoxelToWorldSpace(candidate) + o_offset;
		GameObject spawnedPrefab = Instantiate(prefab.prefab, pos, Quaternion.identity) as GameObject;
		spawnedPrefab.transform.SetParent(PREFABS);
		spawnedPrefab.SetActive(true);
		Destroy(gameObject);
	}
	
}
