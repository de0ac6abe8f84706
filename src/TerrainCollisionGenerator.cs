using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// While enabled, TerrainCollision keeps box colliders on the surface voxels within radius voxels
/// of this object. The terrain itself is drawn without colliders, so bodies that walk or lie on it
/// (the player, ragdolls, some enemies) carry one of these; the code that moves them switches it
/// on and off.
/// </summary>
public class TerrainCollisionGenerator : MonoBehaviour
{
	public static List<TerrainCollisionGenerator> generators = new List<TerrainCollisionGenerator>();

	[Header("Half size of the collision box, in voxels")]
	public int radius = 3;

	void OnEnable()
	{
		generators.Add(this);
	}

	void OnDisable()
	{
		generators.Remove(this);
	}
}
