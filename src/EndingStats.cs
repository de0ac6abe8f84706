/*
 * Plays the end-of-game stats sequence each time the object is enabled. It hides the stat objects,
 * clears the time and score text, frees the cursor and starts ShowStats. ShowStats plays a drone,
 * reveals each stat with a chime that rises in pitch, writes total play time and the final score,
 * and starts the music last. CalculateFinalScore turns saved totals into points.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using TMPro;

public class EndingStats : MonoBehaviour
{

	public GameObject[] stats;

	// --- Audio ---
	[Header("Audio")]
	private AudioSourceBank sources;
    public AudioClip statPopupClip;

	// --- Audio ---
	private AudioSource source;
	public AudioClip endDroneClip;

	private float statPopupVolume = 0.25f;

	public TextMeshProUGUI timeText;
	public TextMeshProUGUI scoreText;

    public AudioSource music;

	void Awake()
	{
		sources = new AudioSourceBank(gameObject, false, 5);
		source = SoundUtils.AddAudioSource(gameObject, false);
	}

	void OnEnable()
	{
		for (int x = 0; x < stats.Length; x++)
		{
			stats[x].SetActive(false);
		}
		scoreText.text = string.Empty;
		timeText.text = string.Empty;

        // In the editor the cursor is left free; in a build it is confined to the window.
        var lockState = Application.isEditor ? CursorLockMode.None : CursorLockMode.Confined;
        Cursor.lockState = lockState;
		Cursor.visible = true;

        StartCoroutine(ShowStats());

	}

	IEnumerator ShowStats()
	{

		yield return new WaitForSeconds(1f);
		source.PlayOneShot(endDroneClip, 1f);

		yield return new WaitForSeconds(2f);

		float pitch = 1.2f;
		float pitchStep = 0.1f;

		for (int x = 0; x < stats.Length; x++)
		{
			yield return new WaitForSeconds(0.25f);
			// Pitch climbs 0.1 per chime from 1.2: with four stats they play at 1.3 to 1.6, the
			// time line at 1.7 and the score at 1.8.
			pitch += pitchStep;
			sources.PlayOneShot(statPopupClip, statPopupVolume, pitch);
			stats[x].SetActive(true);

		}

		yield return new WaitForSeconds(0.5f);
		pitch += pitchStep;
		sources.PlayOneShot(statPopupClip, statPopupVolume, pitch);
		float seconds = SaveLoad.instance.GetInt(Collectables.SECONDS_TOTAL.ToString());
		// t.Hours is the hour part within a day, so 3725 seconds shows 01h:02m:05s, while totals
		// of a day or more leave out the whole days.
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		timeText.text = "Total Time: " + string.Format("{0:D2}h:{1:D2}m:{2:D2}s", t.Hours, t.Minutes, t.Seconds);

		yield return new WaitForSeconds(0.5f);
		pitch += pitchStep;
		sources.PlayOneShot(statPopupClip, statPopupVolume, pitch);
		int score = CalculateFinalScore();
		// n0 adds group separators with no decimals; 7000 becomes 7,000 in cultures that use
		// commas.
		string scoreStr = string.Format("{0:n0}", score);
		scoreText.text = "Final Score: " + scoreStr;

        yield return new WaitForSeconds(0.5f);
        music.Play();

    }

	int CalculateFinalScore()
	{
		int diamondShards = SaveLoad.instance.GetInt(Collectables.DIAMOND_SHARD_COLLECTED_TOTAL.ToString());
		int emeraldShards = SaveLoad.instance.GetInt(Collectables.EMERALD_SHARD_COLLECTED_TOTAL.ToString());
		int rubyShards = SaveLoad.instance.GetInt(Collectables.RUBY_SHARD_COLLECTED_TOTAL.ToString());

		int diamonds = SaveLoad.instance.GetInt(Collectables.DIAMOND_COLLECTED_TOTAL.ToString());
		int emeralds = SaveLoad.instance.GetInt(Collectables.EMERALD_COLLECTED_TOTAL.ToString());
		int rubies = SaveLoad.instance.GetInt(Collectables.RUBY_COLLECTED_TOTAL.ToString());

		int spiritDust = SaveLoad.instance.GetInt(Collectables.SPIRIT_DUST_COLLECTED_TOTAL.ToString());
		int enemies = SaveLoad.instance.GetInt(Collectables.ENEMY_COLLECTED_TOTAL.ToString());

		int pointsPerUnit = 100;

		// Shards and gems count by the dust they convert to, at 100 points per dust unit. Spirit
		// dust scores 100 each and enemies 200 each, so 50 dust and 10 enemies with no gems give
		// 5,000 + 2,000 = 7,000.
		int shardDust = RI.DUST_FROM_SHARD * (diamondShards+emeraldShards+rubyShards) * pointsPerUnit;
		int gemDust = RI.DUST_FROM_GEM * (diamonds+emeralds+rubies) * pointsPerUnit;
		int dustPoints = spiritDust * pointsPerUnit;
		int enemyPoints = enemies * (pointsPerUnit * 2);

		return shardDust + gemDust + dustPoints + enemyPoints;
	}

}
