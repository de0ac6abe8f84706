/*
 * Adds a non-looping AudioSource with linear rolloff in Awake and plays clip once through it, also
 * on each enable when playOnEnable is set; distance is read only in Awake.
 */
using UnityEngine;

public class PlayAudioClip : MonoBehaviour 
{

	public AudioClip clip;

	AudioSource source;
	public float volume = 1.0f;
	public float distance = 55;
	public bool playOnEnable = false;

	void Awake()
	{
		source = gameObject.AddComponent<AudioSource>();
		source.loop = false;
		source.clip = clip;
		source.maxDistance = distance;
		source.rolloffMode = AudioRolloffMode.Linear;
	}

	void OnEnable()
	{
		if(playOnEnable)
		{
			PlayOneShot();
		}
	}
	
	public void PlayOneShot()
	{
		source.PlayOneShot(clip, volume);
	}

}
