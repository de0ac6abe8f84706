using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// Box colliders on the surface voxels around every enabled TerrainCollisionGenerator, on one
/// object in the WorldCollision layer. A block stays for a while after its generator moves on (its
/// life counts down from 255) and goes at once when its voxel is no longer a solid surface voxel.
/// Spare blocks are kept for reuse. Runs on the main thread, from TerrainManager.Update.
/// </summary>
public class TerrainCollision
{
	const int LIFE_PER_UPDATE = 5;

	TerrainManager terrain;
	GameObject colliderObject;
	Dictionary<IntVec3, ColliderBlock> activeBlocks = new Dictionary<IntVec3, ColliderBlock>(new IntVec3EqualityComparer());
	Stack<ColliderBlock> freeBlocks = new Stack<ColliderBlock>();
	List<ColliderToAdd> collidersToAdd = new List<ColliderToAdd>();
	List<IntVec3> expired = new List<IntVec3>();

	public void Update(Dictionary<IntVec3, TerrainChunk> chunks_active)
	{
		if (colliderObject == null) {
			terrain = TerrainManager.instance;
			colliderObject = new GameObject("TerrainCollision");
			int layer = LayerMask.NameToLayer("WorldCollision");
			if (layer >= 0)
				colliderObject.layer = layer;
		}

		collidersToAdd.Clear();
		foreach (TerrainCollisionGenerator gen in TerrainCollisionGenerator.generators) {
			if (gen != null)
				GetSurfaceVoxels(gen.transform.position, gen.radius, chunks_active);
		}

		foreach (ColliderToAdd c in collidersToAdd) {
			ColliderBlock block;
			if (!activeBlocks.TryGetValue(c.worldCoord, out block)) {
				block = freeBlocks.Count > 0 ? freeBlocks.Pop() : new ColliderBlock(Vector3.one * terrain.data.voxelSize, colliderObject);
				block.voxels = c.voxels;
				block.voxelIndex = c.voxelIndex;
				activeBlocks.Add(c.worldCoord, block);
			}
			block.Activate(terrain.WorldVoxelToWorldSpace(c.worldCoord));
		}

		expired.Clear();
		foreach (KeyValuePair<IntVec3, ColliderBlock> pair in activeBlocks) {
			ColliderBlock block = pair.Value;
			block.life = (byte)Mathf.Max(0, block.life - LIFE_PER_UPDATE);
			bool surface = block.voxels.rawVoxels[block.voxelIndex] != 0 && block.voxels.onSurface[block.voxelIndex];
			if (block.life == 0 || !surface)
				expired.Add(pair.Key);
		}
		foreach (IntVec3 coord in expired) {
			ColliderBlock block = activeBlocks[coord];
			block.DeActivate();
			freeBlocks.Push(block);
			activeBlocks.Remove(coord);
		}
	}

	/// <summary>
	/// Adds the surface voxels of the active chunks within radius of pos to collidersToAdd.
	/// </summary>
	void GetSurfaceVoxels(Vector3 pos, int radius, Dictionary<IntVec3, TerrainChunk> chunks_active)
	{
		IntVec3 centre = terrain.WorldSpaceToWorldVoxel(pos);
		IntVec3 r = new IntVec3(radius, radius, radius);
		IntVec3 min = centre - r;
		IntVec3 max = centre + r;
		IntVec3 extents = terrain.worldExtents;
		if (max.x < 0 || max.y < 0 || max.z < 0 || min.x >= extents.x || min.y >= extents.y || min.z >= extents.z)
			return;
		min = terrain.ClampWorldVoxelToWorld(min);
		max = terrain.ClampWorldVoxelToWorld(max);

		IntVec3 chunkMin = terrain.WorldVoxelToChunkCoord(min);
		IntVec3 chunkMax = terrain.WorldVoxelToChunkCoord(max);
		IntVec3 cc = new IntVec3();
		for (cc.x = chunkMin.x; cc.x <= chunkMax.x; cc.x++) {
			for (cc.y = chunkMin.y; cc.y <= chunkMax.y; cc.y++) {
				for (cc.z = chunkMin.z; cc.z <= chunkMax.z; cc.z++) {
					TerrainChunk chunk;
					if (!chunks_active.TryGetValue(cc, out chunk))
						continue;
					// the chunk's part of the box, in its own voxels, max excluded
					IntAABB box = new IntAABB(min - chunk.wsOffset, max - chunk.wsOffset + new IntVec3(1, 1, 1));
					box.Clamp(IntVec3.Zero(), terrain.data.chunkDim);
					chunk.voxels.GetSurfaceCollidersInAABB(box, chunk.wsOffset, ref collidersToAdd);
				}
			}
		}
	}

	public void DrawDebug()
	{
		foreach (ColliderBlock block in activeBlocks.Values) {
			Vector3 c = block.collider.center;
			Vector3 h = block.collider.size * 0.5f;
			Debug.DrawLine(c - h, c + h, Color.green);
		}
	}
}
