/*
 * Runs the death sequence. OnDie deletes the current save, starts the text fade and the stat
 * reveal, kicks the camera through the mouse-look recoil, mutes music and plays a chime.
 * FadeTextIn fades in the canvas, the heading and a randomly picked message on unscaled time,
 * enables the menu prompt after three seconds, and after twelve sets ArgonHUD's deadForAWhile.
 * BringUpStats shows each stat object in turn with a chime. Once canGoToMenu is set, Update sends
 * any use, confirm, cancel or left-click press to QuitToMenu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using Steamworks;


public class DeathScreen : MonoBehaviour
{

	public float deathVolume = 1;
	private float statPopupVolume = 1.0f;

	/// <summary>
	/// The heading fades in over youDiedTime seconds starting youDiedDelay in; the message fades
	/// over msgTime starting msgDelay in; the menu prompt appears after buttonTime.
	/// </summary>
	private float youDiedTime = 6f;
	private float youDiedDelay = 0.1f;

	private float msgTime = 8f;
	private float msgDelay = 1.5f;

	private float buttonTime = 3f;

	public SmoothMouseLook look;

	public TextMeshProUGUI youDied;
	public TextMeshProUGUI deathText;
	public GameObject goToMenu;
	public bool canGoToMenu;
	public CanvasGroup deathCanvas;

	public GameObject[] stats;

	// --- Audio ---
	[Header("Death Audio Chime")]
	private AudioSourceBank sources;
	public AudioClip deathClip;
	public AudioClip statPopupClip;

	private List<string> deathMessages;
	private Color textColor;

	private InputControl input;

	public void Awake()
	{

		input = InputControl.instance;

		sources = new AudioSourceBank(gameObject, false, 5);

		canGoToMenu = false;
		// The prompt stays hidden and input is ignored until FadeTextIn passes buttonTime.
		goToMenu.SetActive(false);

		deathMessages = new List<string>();
		deathMessages.Add("a sinister darkness fractures your mind.\nthe prime torment invites you into the aether...\n...to witness his dominion");
		deathMessages.Add("a black void invades your conscience.\n your vitality slips into the aether...\nwhere a dark presence watches...");
		deathMessages.Add("you taste blood.\nthe pain is ethereal...\nas agony fades into nothingness...");
		deathMessages.Add("reality splinters into abstract chaos.\nthe void tempts you...\na sweet release from this nightmare...");
		deathMessages.Add("your mind races into oblivion.\nvisions of your family...\ntempt you into the eternal abyss... ");
		deathMessages.Add("your heart seizes.\nyour mind races...\nbut darkness envelopes the world...");
		deathMessages.Add("your vision is shattered.\ndarkness encroaches on your mind...\nas your existence grows dim...");
		deathMessages.Add("you hear singing.\nthe tones echo through eternity...\nwelcoming you into nothingness...");
		deathMessages.Add("darkness floods your vision.\nthe material realm fades beyond time...\nas you transcend into the aether...");
		deathMessages.Add("a blinding light consumes you.\nthe illusory divisions crumble...\nas your body returns from whence it came...");
		deathMessages.Add("blinding pain sears your mind.\nthe agony rings through time...\nas nothingness replaces everything.");
		deathMessages.Add("you lie there unable to move.\nyour family comes into focus...\nthey will never know your fate...");
		deathMessages.Add("the vitality bleeds from your mind.\npain is replaced with fear...\nThe Prime Torment comes into focus...");

	}

	void Update()
	{
		if (canGoToMenu && (input.usePress || input.confirmPress || input.cancelPress || input.mouseLeftButtonPress))
		{
			ArgonMain.instance.QuitToMenu();
		}
	}

	public void OnDie()
	{
		SaveLoad.instance.DeleteCurrentGame();

		StartCoroutine(FadeTextIn());
		StartCoroutine(BringUpStats());

		// StartCoroutine runs FadeTextIn up to its first yield at once, so these lines come after
		// its black reset. The shared textColor that the coroutine keeps writing therefore ends up
		// white.
		textColor = Color.white;
		textColor.a = 0;
		youDied.color = textColor;
		deathText.color = textColor;

		// Random recoil offsets added to the mouse look: -180..180 horizontally and 45..120
		// vertically.
		look.recoilX += Random.Range(-180f, 180f);
		look.recoilY += Random.Range(45f, 120f);
		look.smoothSpeed = 0.05f;

		MusicManager.instance.masterMusicVolume = 0f;

		sources.PlayOneShot(deathClip, deathVolume);
	}

	IEnumerator FadeTextIn()
	{

		// Random.Range with int bounds excludes the upper bound, so any message index in the list
		// can be picked.
		int deathMsg = Random.Range(0, deathMessages.Count);
		deathText.text = deathMessages[deathMsg];
		bool flailed = false;
		float timer = 0;
		textColor = Color.black;
		textColor.a = 0;
		youDied.color = textColor;
		deathText.color = textColor;
		while (true)
		{
			// Unscaled delta keeps the fade running even when the time scale is 0.
			timer += Time.unscaledDeltaTime;


			// The canvas reaches full opacity one second in.
			deathCanvas.alpha = Mathf.Min(Mathf.Lerp(0, 1, timer / 1), 1);

			// One extra sideways jerk a tenth of a second in.
			if (timer > 0.1f && !flailed)
			{
				flailed = true;
				look.recoilX += Random.Range(-30f, 30f);
			}

			if (timer > youDiedDelay)
			{
				textColor.a = Mathf.SmoothStep(0, 1, (timer - youDiedDelay) / youDiedTime);
				youDied.color = textColor;

				float s = Mathf.SmoothStep(0, 1, (timer - youDiedDelay) / 1);
				youDied.rectTransform.localScale = new Vector3(s, s, 1);
			}
			if (timer > msgDelay)
			{
				// Example: at 4.1 seconds the message alpha is SmoothStep of (4.1 - 1.5) / 8 =
				// 0.325, about 0.25.
				textColor.a = Mathf.SmoothStep(0, 1, (timer - msgDelay) / msgTime);
				deathText.color = textColor;

				// The message grows slowly from 0.5 to 0.8 scale over 25 seconds after it appears.
				float s = Mathf.SmoothStep(0.5f, 0.8f, (timer - msgDelay) / 25);
				deathText.rectTransform.localScale = new Vector3(s, s, 1);
			}
			if (!goToMenu.activeSelf && timer > buttonTime)
			{
				canGoToMenu = true;
				goToMenu.SetActive(true);
			}
			// From twelve seconds in, the HUD's low-health loop is silenced.
			if (timer >= 12f)
			{
				ArgonHUD.instance.deadForAWhile = true;
			}
			// The loop stops at 30 seconds, by which point every fade has finished.
			if (timer >= 30f)
			{
				yield break;
			}
			yield return null;
		}

	}

	IEnumerator BringUpStats()
	{
		// WaitForSeconds runs on scaled time, unlike the text fade.
		yield return new WaitForSeconds(4f);

		// Stats are refreshed and every label is set before any stat object is shown.
		ArgonMain.instance.UpdateStatsAfterLevel();

		for (int x = 0; x < stats.Length; x++)
		{
			stats[x].GetComponent<LevelStat>().SetStatLabels();
		}

		// One stat appears every quarter second, each with a chime.
		for (int x = 0; x < stats.Length; x++)
		{
			yield return new WaitForSeconds(0.25f);
			sources.PlayOneShot(statPopupClip, statPopupVolume);
			stats[x].SetActive(true);
		}


	}



}
