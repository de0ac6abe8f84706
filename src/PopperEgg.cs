/*
 * Drives a pooled egg that plays a randomly pitched spawn sound each time it is enabled. Once it
 * has lived more than a second and has nearly stopped moving, or crack is set, it runs a crack
 * sequence. That sequence spawns a spawnType object from ObjectPool, shows the death effect and
 * returns the egg to the pool. ResetPoolState must run before the egg is reused so it can crack
 * again.
 */
using UnityEngine;
using System.Collections;

public class PopperEgg : MonoBehaviour {

	public Animator animator;

	public PooledType spawnType;

	public GameObject deathEffect;

	/// <summary>
	/// Setting this from outside forces a crack once the one-second grace has passed, even while
	/// the egg is still moving.
	/// </summary>
	public bool crack = false;
	private bool cracked = false;

	private Rigidbody body;

	private float timeAlive = 0;

	public AudioClip spawnClip;
	public AudioClip crackClip;

	private float spawnVolume = 0.5f;
	private float crackVolume = 1;

	private AudioSource source;

	void Awake() {
		body = GetComponent<Rigidbody>();
		source = SoundUtils.AddAudioSource(gameObject, true);
	}

	void OnEnable() {
		source.pitch = Random.Range(0.5f, 2);
		source.PlayOneShot(spawnClip, spawnVolume);
	}

	// Update is called once per frame
	void Update () {
		timeAlive += Time.deltaTime;
		// cracked is set at the start of Crack, so the coroutine is started only once per life.
		if(!cracked && timeAlive > 1) {
			if(body.velocity.magnitude < 0.25f || crack) {
				StartCoroutine(Crack());
			}
		}

	}

	private IEnumerator Crack() {
		cracked = true;
		// Kinematic keeps physics from moving the body while the script rotates it upright.
		body.isKinematic = true;

		//Blend to upright

		float blendTime = 1.5f;
		// At 150 degrees per second for 1.5 s the egg can turn up to 225 degrees, which is enough
		// to upright it from any tilt.
		while(blendTime > 0) {
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity, Time.deltaTime * 150);
			blendTime -= Time.deltaTime;

			yield return null;
		}

		animator.SetTrigger("crack");

		source.pitch = Random.Range(0.5f, 2);
		source.PlayOneShot(crackClip, crackVolume);

		ObjectPool.instance.GetObjectFromPool(spawnType, transform.position, true);


		// The egg returns to the pool 3 s after it cracks: 0.5 s before the death effect, then 2.5
		// s more.
		yield return new WaitForSeconds(0.5f);

		deathEffect.SetActive(true);

		yield return new WaitForSeconds(2.5f);

		ObjectPool.instance.AddObjectToPool(PooledType.POPPER_EGG, gameObject);
	}


	public void ResetPoolState() {

		timeAlive = 0;
		body.isKinematic = false;
		cracked = false;
		crack = false;

		deathEffect.SetActive(false);

	}
}
