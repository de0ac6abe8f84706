using UnityEngine;
using System.Collections.Generic;
using System;
using radium;

/// <summary>
/// Byte-backed, with values 0 to 6 in declared order.
/// </summary>
public enum VoxelEffectType : byte {SPREAD_DELAY=0, PUFF, FIRE, ELECTRICITY, ACID, BURNED, SIZZLING};

/// <summary>
/// Per-voxel state of one running effect; activeBlocks maps voxel positions to these.
/// </summary>
public class BlockEffect {
	public VoxelEffectSystem system = null;
	public GameObject gameObject = null;
	
	public bool onFrontier = false;

	public float timeLeft;
	public float timeSinceStart = 0f;
	public float totalExpirationTime = 0f;
	public float spreadExpirationTime = 0f;
	public bool turnedOff = false;

	public byte voxelMat = 0;
	public IntVec3 voxel = new IntVec3();
	public Vector3 collisionCenter = new Vector3();
}

/// <summary>
/// Serializable so the settings are editable in the inspector; Unity does not serialize the
/// Dictionary, so activeBlocks is null until assigned in code.
/// </summary>
[Serializable]
public class VoxelEffectSystem {
	
	public VoxelEffectType type = VoxelEffectType.SPREAD_DELAY; //WHat is the flavor of this system
	public float spreadSpeed = 0.5f; //How fast in Seconds the effect will spread after activating.
	public float minLifeTime = 1f; //Minimum number of Seconds this effect lasts.
	public float maxLifeTime = 3f; //Maximum number of Seconds this effect lasts.
	public float totalLifeTime = 10f; //Modifies minLifeTime and maxLifeTime. How long this effect lasts after spreading begins. None of this system will last longer than this though some may not last as long as this. 
	public float totalSpreadTime = 10f; //Time spent spreading.
	
	public PooledType pooledObj;

	public Damage damage;
	public float timePerDamage = 0.5f; //How much time must pass before this system can damage things.
	/// <summary>
	/// Running timer compared against timePerDamage.
	/// </summary>
	public float timeSinceDamageApplied = 0f;
	
	public bool onlyFlammableBlocks = true;

	[Header("Audio")]
	public AudioClip loopClip = null;
	[HideInInspector]
	public AudioLoopFader loopFader = null;
	
	public Dictionary<IntVec3, BlockEffect> activeBlocks;
	
}

public class ActiveSystem {
	public Vector3 location;
	public float timeLeft;
	public VoxelEffectType type;
	
	public ActiveSystem(Vector3 p, float time, VoxelEffectType t) {
		location = p;
		timeLeft = time;
		type = t;
	}
}
