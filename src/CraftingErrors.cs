/*
 * Pops up queued crafting error messages one at a time. AddError pushes onto a stack, and Update
 * starts a coroutine whenever none is playing. The coroutine shows the message for 1.5 s of
 * unscaled time with a font-size pulse and a sound, then frees the slot for the next one. Because
 * messages sit on a stack, the newest one waiting is shown first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CraftingErrors : MonoBehaviour {

	public AudioSource source;
	public AudioClip messagePop;

	public static CraftingErrors instance;
	private TextMeshProUGUI text;
	private Stack<string> messages;
	private float originalSize;
	private float maxSize;
	private bool playingMessage;
	public float volume = 1f;

	void Start()
	{
		instance = this;
		messages = new Stack<string>();
		text = GetComponent<TextMeshProUGUI>();
		originalSize = text.fontSize;
		maxSize = originalSize * 1.5f;
		source = gameObject.AddComponent<AudioSource>();
		source.spatialBlend = 0f;
		source.loop = false;
	}

	void Update()
	{
		if (!playingMessage && messages.Count > 0)
		{
			StartCoroutine("PlayMessage");
		}

		if (!playingMessage)
		{
			text.enabled = false;
		}
		
	}


	IEnumerator PlayMessage()
	{
		playingMessage = true;
		text.enabled = true;
		float timeSinceStart = 0f;
		float halfTime = 0.15f;
		float totalTime = 1.5f;
		string currentMessage = messages.Pop();
		text.text = currentMessage;

		bool playedSound = false;

		while (true)
		{
			// Grows the font to 1.5 times its size over the first 0.15 s, shrinks it back over the
			// next 0.15 s, then holds the original size for the rest of the 1.5 s.
			if (timeSinceStart < halfTime)
			{
				text.fontSize  = Mathf.SmoothStep(originalSize, maxSize, (timeSinceStart) / halfTime);
			}
			else if (timeSinceStart < halfTime*2)
			{
				text.fontSize  = Mathf.SmoothStep(maxSize, originalSize, (timeSinceStart - halfTime) / halfTime);
			}
			else
			{
				text.fontSize = originalSize;
			}

			// The sound fires once, on the first frame past 0.11 s.
			if (timeSinceStart > 0.11f && playedSound == false)
			{
				playedSound = true;
				source.PlayOneShot(messagePop, volume);
			}

			//REMEMBER to increment timeSinceStart
			timeSinceStart += Time.unscaledDeltaTime;
			if (timeSinceStart >= totalTime)
			{
				playingMessage = false;
				break;
			}
			yield return null;
		}
		yield break;

	}

	public void AddError(string label)
	{
		messages.Push(label);
	}
}
