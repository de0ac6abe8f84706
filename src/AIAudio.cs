/*
 * Plays randomized one-shot creature sounds through a small pool of 3D audio sources, and can also
 * play an ambient loop. Awake builds four spatial sources with linear rolloff on audioLocation.
 * Each Play method picks a random clip from its array and hands it to GetNextSource, which rotates
 * through the pool so overlapping sounds do not cut each other off. The ambient loop gets its own
 * looping source, created on the first request and faded in and out by an AudioLoopFader.
 */
using System;
using UnityEngine;
public class AIAudio : MonoBehaviour
{
	[Header("Audio Source Settings")]
	public float maxDistance = 55f;

	private int numSources = 4;

	public GameObject audioLocation;

	private AudioSource[] sources;

	private int currentSource;

	public bool playFoostepSounds;

	[Header("Footstep Sounds")]
	public float footstepVolume = 1f;

	public int chanceOfPlaying = 6;

	public AudioClip[] footsteps;

	[Header("Death Sounds")]
	public float deathVolume = 1f;

	public AudioClip[] deathClips;

	[Header("Aggro Sounds")]
	public float aggroVolume = 1f;

	public AudioClip[] aggroClips;

	[Header("Attack Sounds")]
	public float attackVolume = 1f;

	public AudioClip[] attackClips;

	[Header("Ambient Loop")]
	public float ambientLoopVolume = 1f;

	public float ambientMaxDistance = 45f;

	public float ambientCooldown = 0.3f;

	public float ambientWarmup = 0.3f;

	public AudioClip ambientLoop;

	private AudioLoopFader ambientFader;

	public void Awake()
	{
		if (audioLocation == null)
		{
			audioLocation = base.gameObject;
		}
		sources = new AudioSource[numSources];
		for (int i = 0; i < numSources; i++)
		{
			AudioSource audioSource = audioLocation.AddComponent<AudioSource>();
			audioSource.volume = 1f;
			audioSource.loop = false;
			audioSource.playOnAwake = false;
			audioSource.rolloffMode = AudioRolloffMode.Linear;
			// maxDistance is copied here only once, so edits made after Awake do not reach the
			// existing sources.
			audioSource.maxDistance = maxDistance;
			audioSource.spatialBlend = 1f;
			sources[i] = audioSource;
		}
	}

	public void PlayFootstep()
	{
		// Random.Range with int arguments excludes the upper bound, so with the default of 6 a
		// footstep plays only when 0 is drawn, about one call in six.
		if (playFoostepSounds && UnityEngine.Random.Range(0, chanceOfPlaying) == 0)
		{
			int num = UnityEngine.Random.Range(0, footsteps.Length);
			GetNextSource().PlayOneShot(footsteps[num], footstepVolume);
		}
	}

	public void PlayDeathSound()
	{
		GetNextSource().PlayOneShot(deathClips[UnityEngine.Random.Range(0, deathClips.Length)], deathVolume);
	}

	public void PlayAggroSound()
	{
		GetNextSource().PlayOneShot(aggroClips[UnityEngine.Random.Range(0, aggroClips.Length)], aggroVolume);
	}

	public void PlayAttackSound()
	{
		GetNextSource().PlayOneShot(attackClips[UnityEngine.Random.Range(0, attackClips.Length)], attackVolume);
	}

	public void PlayAmbientLoop()
	{
		// The looping source and its fader are created once; later calls only set play back on.
		if (ambientFader == null && ambientLoop != null)
		{
			AudioSource audioSource = audioLocation.AddComponent<AudioSource>();
			audioSource.volume = ambientLoopVolume;
			audioSource.loop = true;
			audioSource.clip = ambientLoop;
			audioSource.rolloffMode = AudioRolloffMode.Linear;
			audioSource.maxDistance = ambientMaxDistance;
			audioSource.spatialBlend = 1f;
			ambientFader = audioLocation.AddComponent<AudioLoopFader>();
			ambientFader.loopingSource = audioSource;
			ambientFader.coolDownTime = ambientCooldown;
			ambientFader.warmUpTime = ambientWarmup;
		}
		ambientFader.play = true;
	}

	public void StopAmbientLoop()
	{
		ambientFader.play = false;
	}

	private AudioSource GetNextSource()
	{
		// The counter increments before indexing, so the first sound uses sources[1]; with four
		// sources, calls go 1, 2, 3, 0, 1 and so on.
		currentSource++;
		AudioSource obj = sources[currentSource % numSources];
		// Each sound gets a fresh pitch between 0.85 and 1.15 so repeated clips vary.
		obj.pitch = UnityEngine.Random.Range(0.85f, 1.15f);
		return obj;
	}
}
