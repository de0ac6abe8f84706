/*
 * Attaches AudioSources preset as non-looping and not playing on awake, fully 3D or 2D by spatial,
 * with linear rolloff to 80 units. AddLoopFader makes one such source loop clip and gives it, with
 * the fade times, to a new AudioLoopFader.
 */
using UnityEngine;

public class SoundUtils 
{
	public static AudioSource AddAudioSource(GameObject obj, bool spatial)
	{
		AudioSource source = obj.AddComponent<AudioSource>();
		source.loop = false;
		source.playOnAwake = false;
		source.spatialBlend = (spatial ? 1 : 0);
		source.rolloffMode = AudioRolloffMode.Linear;
		source.maxDistance = 80;
		return source;
	}
	
	public static AudioLoopFader AddLoopFader(GameObject obj, AudioClip clip, bool spatial, float warmUp, float cooldown)
	{
		AudioSource source = AddAudioSource(obj, spatial);
		source.loop = true;
		source.clip = clip;
		
		AudioLoopFader fader = obj.AddComponent<AudioLoopFader>();
		fader.warmUpTime = warmUp;
		fader.coolDownTime = cooldown;
		fader.loopingSource = source;
		return fader;
	}
}
