/*
 * Plays a looping sound from the start. When released, it plays a release sound, turns off
 * effects, records a win, deletes the current save and starts the end cutscene four seconds later.
 */
using UnityEngine;
using System.Collections;

public class TormentedSoul : MonoBehaviour {
	public AudioClip release;
	AudioSource source;
	public AudioClip loop;
	AudioLoopFader loopFader;


	void Start() {
		loopFader = SoundUtils.AddLoopFader(gameObject, loop, true, 5, 3);
		loopFader.play = true;
		source = SoundUtils.AddAudioSource(gameObject, true);
	}

	public void ReleaseTormentedSoul() {
		StartCoroutine(Release());
	}

	IEnumerator Release() {
		source.PlayOneShot(release, 1f);
		BroadcastMessage("TurnOff");

		loopFader.play = false;
		SteamAchievements.instance.AddToStat(SteamStatID.NUM_WINS, 1);
		ArgonMain.instance.UpdateStatsAfterLevel();
		SaveLoad.instance.DeleteCurrentGame();

		yield return new WaitForSeconds(4f);
		ArgonMain.instance.TriggerEndCutscene();
	}


}
