using UnityEngine;
using radium;

/// <summary>
/// Shared helpers for the enemy states.
/// </summary>
public static class AIUtils {

	/// <summary>
	/// A random air point minDist to maxDist units away horizontally, at the origin's height give or
	/// take 10 units but kept 5 to 20 units above the ground there (a flyer is seeded 5 up, and sees
	/// 25 units, a ghast 40), so a flyer high up comes down within sight of a player on the ground;
	/// kept inside the world. A null terrain (captured before TerrainManager woke) falls back to the
	/// instance.
	/// </summary>
	public static Vector3 GetRandFlightPatrolPoint(TerrainManager terrain, Vector3 origin, float minDist, float maxDist) {
		if (terrain == null) terrain = TerrainManager.instance;

		float angle = Random.Range(0f, Mathf.PI * 2f);
		float dist = Random.Range(minDist, maxDist);
		Vector3 p = origin + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * dist;
		p.y += Random.Range(-10f, 10f);
		p = terrain.ClampPointToWorld(p);

		float ground = terrain.GetHighestPointAtPoint(p).y;
		p.y = Mathf.Clamp(p.y, ground + 5f, ground + 20f);
		p = terrain.ClampPointToWorld(p);

		IntVec3 air = terrain.FindClosestAirBlock(terrain.WorldSpaceToWorldVoxel(p), 5);
		return terrain.WorldVoxelToWorldSpace(air);
	}
}
