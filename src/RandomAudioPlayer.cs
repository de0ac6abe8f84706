/*
 * Plays a random clip at random pitch and volume through its own AudioSource, waiting a random
 * minDelay to maxDelay seconds between plays. It is not a MonoBehaviour, so its owner must call
 * Update each frame.
 */
using UnityEngine;

public class RandomAudioPlayer 
{
	public AudioSource source;
	
	private AudioClip[] clips;

	public float minPitch = 0.4f;
	public float maxPitch = 3f;
	
	public float minVol = 0.4f;
	public float maxVol = 1.1f;
	
	public float minDelay = 0.5f;
	public float maxDelay = 2f;
	
	private float timeTillRandClip;

	public RandomAudioPlayer(GameObject obj, bool spatial, AudioClip[] inClips)
	{
		source = SoundUtils.AddAudioSource(obj, spatial);
		source.rolloffMode = AudioRolloffMode.Linear;
		source.maxDistance = 45;
		clips = inClips;
	}

    public void Update() 
	{
		timeTillRandClip -= Time.deltaTime;
		// The timer starts at zero, so the first Update plays a clip at once.
		if(timeTillRandClip <= 0)
		{
			// pick a random clip to play
			source.pitch = Random.Range(minPitch, maxPitch);
			source.PlayOneShot(clips[Random.Range(0, clips.Length)], Random.Range(minVol, maxVol));
			
			timeTillRandClip = Random.Range(minDelay, maxDelay);
		}
    }
}
