/*
 * Polls the saved music_volume preference each frame, scaling it by 0.01 into musicSource volume.
 */
using UnityEngine;

public class MusicVolumeAdjuster : MonoBehaviour
{
	public AudioSource musicSource;
	
	void Update()
	{
		musicSource.volume = PlayerPrefs.GetInt("music_volume") * 0.01f;
	}
}
