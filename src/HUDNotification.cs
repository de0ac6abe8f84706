/*
 * Shows queued HUD messages in a stack of slots, newest in slot 0. Callers queue HUDNotification
 * objects through the AddMessage variants. Update releases at most one every 0.4 seconds, shifting
 * each slot's text, icon, lifetime and colour one slot down before writing the new message into
 * slot 0 and playing its clip. Each slot keeps a fixed fade by position and is cleared when its
 * lifetime, set to 10 seconds on arrival, runs out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class HUDNotificationSlot: MonoBehaviour
{

	public TextMeshProUGUI text;
	public Image icon;
	public RectTransform imageRect;
	/// <summary>
	/// Seconds left before Update clears this slot; the value moves down with the message.
	/// </summary>
	public float lifeTime;

	public void Clear()
	{
		text.text = string.Empty;
		icon.enabled = false;
		imageRect.localScale = Vector3.one;
	}

	public void SetTransparency(float transparency)
	{
		// The icon is tinted white at this alpha, while the text keeps its colour and only takes
		// the new alpha.
		Color c = Color.white;
		c.a = transparency;
		icon.color = c;
		c = text.color;
		c.a = transparency;
		text.color = c;
	}

}

public class HUDNotification
{
	public string message;
	public Sprite icon;
	public AudioClip clip;
	public float volume;
	public float delay;
	/// <summary>
	/// Becomes the text colour when shown; the label, clip and volume overload leaves it white.
	/// </summary>
	public Color color = Color.white;

    public HUDNotification(string label, Sprite image, AudioClip c, float v)
    {
        message = label;
        icon = image;
        clip = c;
        volume = v;
        delay = 0;
    }


}

public class HUDNotifications : MonoBehaviour
{

	public AudioClip positiveMessage;
	public AudioClip negativeMessage;
	private AudioSourceBank sources;

	public Color positiveColor;
	public Color negativeColor;

	public HUDNotificationSlot[] slots;
	private Queue<HUDNotification> messages;

	public static HUDNotifications instance;

	private float msgDelay = 0.4f;
	private float timeSinceMsg;

	private HUDNotification currentMessage;
    
	/// <summary>
	/// messages is created here, so no message may be added before Start has run.
	/// </summary>
	void Start()
	{
		instance = this;
		for (int x = 0; x < slots.Length; x++)
		{
			slots[x].Clear();
            // Fade by position: with four slots, the alphas are 1, 0.75, 0.5 and 0.25.
            float alpha = 1.0f - ((float)x / slots.Length);
			slots[x].SetTransparency(alpha);
		}
		messages = new Queue<HUDNotification>();
		sources = new AudioSourceBank(gameObject, false, 20);
	}

	void Update()
	{
		// Time keeps accumulating while the queue is empty, so the first message after a pause
		// shows at once.
		timeSinceMsg += Time.deltaTime;

		if (messages.Count > 0 && timeSinceMsg > msgDelay)
		{
			timeSinceMsg = 0;

			// Walks from the bottom up so each slot copies its upper neighbour before that one is
			// overwritten; the bottom slot's old message is dropped.
			for (int x=slots.Length-1; x > 0; x--)
			{
				slots[x].text.text = slots[x - 1].text.text;
				slots[x].icon.sprite = slots[x - 1].icon.sprite;
				slots[x].icon.enabled = slots[x - 1].icon.enabled;
				slots[x].lifeTime = slots[x - 1].lifeTime;
				// The message colour moves with its text; each slot keeps its own fade.
				slots[x].text.color = new Color(slots[x - 1].text.color.r, slots[x - 1].text.color.g, slots[x - 1].text.color.b, slots[x].text.color.a);
			}

			HUDNotification msg = messages.Dequeue();
            slots[0].text.text = msg.message;
			slots[0].text.color = new Color(msg.color.r, msg.color.g, msg.color.b, slots[0].text.color.a);
			slots[0].icon.sprite = msg.icon;
			// The icon is shown only for messages that carry a sprite.
			slots[0].icon.enabled = (msg.icon != null);
			slots[0].lifeTime = 10f;

			if (msg.clip != null)
			{
				sources.PlayOneShot(msg.clip, msg.volume);
			}

        }

		for (int x=0; x < slots.Length; x++)
		{
			// Lifetimes tick down every frame; slots past zero are cleared and stay empty until a
			// message shifts in.
			slots[x].lifeTime -= Time.deltaTime;
			if (slots[x].lifeTime <= 0)
			{
				slots[x].Clear();
			}
		}

	}


	/// <summary>
	/// Each AddMessage returns the queued object, so the caller can still change it until Update
	/// dequeues it.
	/// </summary>
	public HUDNotification AddMessage(string label, AudioClip clip, float volume)
	{
		HUDNotification m = new HUDNotification(label, null, clip, volume);
		messages.Enqueue(m);
		return m;
	}

	public HUDNotification AddMessage(string label, bool positive)
	{
		AudioClip c = (positive) ? positiveMessage : negativeMessage;
        HUDNotification m = new HUDNotification(label, null, c, 0.5f);
        m.color = (positive) ? positiveColor : negativeColor;
		messages.Enqueue(m);
		return m;
	}


	public HUDNotification AddMessage(string label, Sprite icon, bool positive)
	{
		AudioClip c = (positive) ? positiveMessage : negativeMessage;
		HUDNotification m = new HUDNotification(label, icon, c, 0.5f);
        m.color = (positive) ? positiveColor : negativeColor;
		messages.Enqueue(m);
		return m;
	}

	public HUDNotification AddMessage(string label, Sprite icon, AudioClip clip, float volume, bool positive)
	{
        HUDNotification m = new HUDNotification(label, icon, clip, volume);
        m.color = (positive) ? positiveColor : negativeColor;
		messages.Enqueue(m);
		return m;
	}

	/// <summary>
	/// The clip plays immediately and the queued message carries none, so it is not played again
	/// when the text appears.
	/// </summary>
	public HUDNotification AddMessagePlayClipNow(string label, Sprite icon, AudioClip clip, float volume)
	{
		sources.PlayOneShot(clip, volume);
		HUDNotification m = new HUDNotification(label, icon, null, 0);
		messages.Enqueue(m);
		return m;
	}

	public void JustPlayClip(AudioClip clip, float volume)
	{
		sources.PlayOneShot(clip, volume);
	}

	/// <summary>
	/// The message joins the queue only after delay seconds of scaled time, and then still waits
	/// its 0.4-second turn.
	/// </summary>
	public void AddMessageDelayed(string label, bool positive, float delay)
	{
		AudioClip c = (positive) ? positiveMessage : negativeMessage;
		HUDNotification m = new HUDNotification(label, null, c, 0.5f);
        m.color = (positive) ? positiveColor : negativeColor;
		StartCoroutine(PlayDelayedMessage(m, delay));
	}

	IEnumerator PlayDelayedMessage(HUDNotification msg, float delay)
	{
		yield return new WaitForSeconds(delay);
		messages.Enqueue(msg);
	}

}
