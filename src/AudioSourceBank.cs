/*
 * Spreads one-shot sounds over a fixed ring of AudioSources added to one GameObject, so
 * overlapping plays don't all share one source's pitch. Each play advances idx and then takes it
 * modulo the array length, so with 3 sources successive calls use indices 1, 2, 0, 1. Every
 * overload sets pitch before playing, because the chosen source keeps whatever pitch its last play
 * left.
 */
using UnityEngine;

public class AudioSourceBank 
{
	public AudioSource[] sources;
	
	private int idx = 0;
	
	public AudioSourceBank(GameObject obj, bool spatial, int numSources)
	{
		// numSources must be at least 1, because every play method takes idx modulo
		// sources.Length.
		sources = new AudioSource[numSources];
		
		for(int i=0; i<numSources; ++i)
		{
			sources[i] = SoundUtils.AddAudioSource(obj, spatial);
		}
	}
	
	public void SetFalloffDistance(float distance)
	{
		for(int i=0; i<sources.Length; ++i)
		{
			sources[i].maxDistance = distance;
		}
	}
	
	public void PlayOneShot(AudioClip clip, float volume)
	{
		idx++;
		AudioSource s = sources[idx % sources.Length];
		s.pitch = 1f;
		s.PlayOneShot(clip, volume);
	}

	public void PlayOneShot(AudioClip[] clips, float volume, float minPitch, float maxPitch)
	{
		AudioClip clip = clips[Random.Range(0, clips.Length)];
		idx++;
		AudioSource s = sources[idx % sources.Length];
		s.pitch = Random.Range(minPitch, maxPitch);
		s.PlayOneShot(clip, volume);
	}
	
	public void PlayOneShot(AudioClip[] clips, float volume, float pitch)
	{
		AudioClip clip = clips[Random.Range(0, clips.Length)];
		idx++;
		AudioSource s = sources[idx % sources.Length];
		s.pitch = pitch;
		s.PlayOneShot(clip, volume);
	}
	
		public void PlayOneShot(AudioClip clip, float volume, float minPitch, float maxPitch)
	{
		idx++;
		AudioSource s = sources[idx % sources.Length];
		s.pitch = Random.Range(minPitch, maxPitch);
		s.PlayOneShot(clip, volume);
	}
	
	public void PlayOneShot(AudioClip clip, float volume, float pitch)
	{
		idx++;
		AudioSource s = sources[idx % sources.Length];
		s.pitch = pitch;
		s.PlayOneShot(clip, volume);
	}

	public void PlayOneShot(AudioClip[] clips, float volume)
	{
		AudioClip clip = clips[Random.Range(0, clips.Length)];
		PlayOneShot(clip, volume);
	}

	
}
