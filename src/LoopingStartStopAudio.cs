using UnityEngine;

/// <summary>
/// A sound in three parts: the start clip once on On, the loop faded in while on, and the stop
/// clip once on Off as the loop fades out. Repeated calls in the same state do nothing, so Off is
/// safe before any On.
/// </summary>
public class LoopingStartStopAudio : MonoBehaviour {

	[Header("Clips")]
	public AudioClip startClip;
	public AudioClip loopClip;
	public AudioClip stopClip;

	[Header("Settings")]
	public bool spatial = true;
	public float volume = 1f;
	public float warmUpTime = 0.25f;
	public float coolDownTime = 0.5f;

	private AudioSource source;
	private AudioLoopFader loopFader;
	private bool on;

	void Awake () {
		source = SoundUtils.AddAudioSource(gameObject, spatial);
		loopFader = SoundUtils.AddLoopFader(gameObject, loopClip, spatial, warmUpTime, coolDownTime);
		loopFader.maxVolume = volume;
	}

	public void On () {
		if (on) return;
		on = true;
		if (startClip != null) source.PlayOneShot(startClip, volume);
		loopFader.play = true;
	}

	public void Off () {
		if (!on) return;
		on = false;
		if (stopClip != null) source.PlayOneShot(stopClip, volume);
		loopFader.play = false;
	}
}
