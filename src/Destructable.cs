/*
 * Swaps an object from its before visuals to its after visuals once its Damageable reaches zero
 * hit points. It then broadcasts OnImpact, plays an optional clip, and destroys the object
 * timeAfterDestroyed seconds later.
 */
using UnityEngine;

public class Destructable : MonoBehaviour
{
	[Header("Destroy When 0 Hitpoints")]
	public Damageable damageable;
	
	[Header("Destruction Effects")]
	public GameObject before;
	public GameObject after;
	public float timeAfterDestroyed = 3f;
	private float timeSinceDestroyed;
	
	private bool destroyed;

	public AudioClip destroyClip;
	AudioSource source;
	[Header("Destruction Audio")]
	public float maxDistance = 50f;
	public float destroyVolume = 1.0f;
	
	void Start()
	{
		// The audio source only exists when a clip is set, and Destroy checks the same clip before
		// playing.
		if(destroyClip)
		{
			source = gameObject.AddComponent<AudioSource>();
			source.maxDistance = maxDistance;
			source.rolloffMode = AudioRolloffMode.Linear;
		}

		before.SetActive(true);
		after.SetActive(false);
	}
	
	/// <summary>
	/// Resetting here lets a re-enabled object be destroyed again.
	/// </summary>
	void OnEnable()
	{
		destroyed = false;
		timeSinceDestroyed = 0f;
	}
	
	void Update()
	{
		if(destroyed)
		{
			timeSinceDestroyed += Time.deltaTime;
			
			if (timeSinceDestroyed > timeAfterDestroyed)
				Destroy(gameObject);
		}
		else if(damageable.hitPoints <= 0)
		{
			Destroy();
		}
	}
	
	public void Destroy()
	{
		destroyed = true;
		before.SetActive(false);
		after.SetActive(true);
		BroadcastMessage("OnImpact", SendMessageOptions.DontRequireReceiver);
		if(destroyClip)
			source.PlayOneShot(destroyClip, destroyVolume);
	}
}
