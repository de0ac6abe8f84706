using System;
using UnityEngine;

/// <summary>
/// One vine of a VineAttack: its prefab instance and parts, set in the inspector. VineAttack adds
/// the audio source and flips attacking while the vine can hurt.
/// </summary>
[Serializable]
public class AttackVine {
	public GameObject prefabRoot;
	public Animator animator;
	public DynamicBone dynamicBone;
	public ParticleSystem dirt;
	[HideInInspector]
	public AudioSource source;
	[HideInInspector]
	public bool attacking;
}
