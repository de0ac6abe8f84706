using UnityEngine;
using radium;

/*
 * BaseProjectile implements the IProjectile script to define the general behavior of any
 * generic projectile in the game. This script also includes default settings for audio,
 * towards the bottom of the editor.
 * pooledType: Designation for pool of pre-made objects.
 * impactObject: VFX that we want to attach to point of impact.
 * trailObject: VFX that we want to attach to projectile body.
 * fizzleObject: VFX for when we don't actually hit anything and we just want to die.
 * range: Range allowed for the given projectile, w.r.t. initial launch transform.
 * timeOutTime: Ammount of time that passes before we destroy the projectile. Mainly to guard against any weird
 * edge cases and to make sure projectiles are recycled after a given amount of time.
 * fizzleInWater: Should we destroy a projectile if it hits the water?
 * fired: Marker for whether or not our projectile has been fired.
 * impacted: Marker for whether or not our projectile has hit something.
 * timeSinceImpact: Timer that checks if we should start recycling our projectile back into the pool.
 * startPosition: Initial launch position of our projectile.
 * waterLevel: Cached variable for accessing the water level without having to call the terrain singleton.
 * Note: We cache waterLevel/rangeSqr to avoid having to move to the terrain singleton and calculating this each update of our projectile.
 * 
 * Default audio settings:
 * trailMaxDistance: How far away can we hear our trail audio source.
 * impactMaxDistance: How far away can we hear our impact clip.
 */
public class BaseProjectile : MonoBehaviour, IProjectile {

	public PooledType pooledType;
	[Header("Stages")]
	public GameObject impactObject;
	public GameObject trailObject;
	public GameObject fizzleObject;
	[Header("Fizzle Range of Projectile")]
	public float range = 60f;
	private float rangeSqr;
	public float timeOutTime = 6f;
	public bool fizzleInWater = true;
	[HideInInspector]
	public bool fired;
	[HideInInspector]
	public bool impacted;
	private Vector3 startPosition;
	private float timeSinceImpact;
	[HideInInspector]
	public float timeSinceFired;

	[Header("Audio Clips")]
	public AudioClip[] fireClips;
	public float fireVolume = 1f;
	public AudioClip impactClip;
	public float impactVolume = 1f;
	public AudioClip trailClip;
	public float trailVolume = 1f;
	public AudioClip fizzleClip;
	public float fizzleVolume = 1f;
	private AudioSource impactSource;
	private AudioSource trailSource;

	[Header("Audio Settings")]
	public float trailMaxDistance = 45f;
	public float impactMaxDistance = 45f;

	[Header("Type of Projectile")]
	public bool pooled = true;

	[Header("Modified Damage")]
	public float damageModifier = 1;

	[Header("Impact Timing")]
	public float timeAfterImpact = 5.0f;

	private Vector3 spread;
	private float waterLevel;

	/// <summary>
	/// rangeSqr and waterLevel are cached once here. Changing range after Awake has no effect on
	/// expiry.
	/// </summary>
	void Awake() {
		waterLevel = TerrainManager.instance.waterLevel;
		rangeSqr = range * range;

		impactSource = SoundUtils.AddAudioSource(gameObject, true);
		impactSource.maxDistance = impactMaxDistance;
		if(trailClip) {
			trailSource = SoundUtils.AddAudioSource(gameObject, true);
			trailSource.loop = true;
			trailSource.maxDistance = trailMaxDistance;
			trailSource.volume = trailVolume;
			trailSource.clip = trailClip;
			// Stop is called right after the clip is set, so the trail loop only starts when Fire
			// calls Play.
			trailSource.Stop();
		}
		ResetPoolState();
	}

	/// <summary>
	/// Resetting on disable means an object returned to the pool is already clean when it is taken
	/// out again.
	/// </summary>
	void OnDisable() {
		ResetPoolState();
	}


	/// <summary>
	/// Nothing ticks until Fire sets fired. Expiry runs before recycling, so an expiring projectile
	/// starts its impact timer in the same frame.
	/// </summary>
	void LateUpdate () {

		if(!fired)
			return;

		ExpireProjectile();
		RecycleProjectile();


	}

	/// <summary>
	/// After impact, the object stays alive for timeAfterImpact seconds so the impact or fizzle
	/// effects can play out. Then it is pooled or destroyed.
	/// </summary>
	void RecycleProjectile() {
		if(!impacted)
			return;

		timeSinceImpact += Time.deltaTime;
		bool despawn = timeSinceImpact >= timeAfterImpact;
		if(!despawn)
			return;


		if(pooled)
			ObjectPool.instance.AddObjectToPool(pooledType, gameObject);
		else
			Destroy(gameObject);

		
	}

	/// <summary>
	/// Timers stop once impacted. Any trigger here goes through Impact with a normal opposite to
	/// the flight direction.
	/// </summary>
	void ExpireProjectile() {
		if(impacted)
			return;

		timeSinceFired += Time.deltaTime;
		bool inWater = gameObject.transform.position.y < waterLevel;
		bool despawnInWater = fizzleInWater && inWater;

		bool timeUp = timeSinceFired >= timeOutTime;

		float sqrDistance = (gameObject.transform.position - startPosition).sqrMagnitude;
		bool outOfRange = sqrDistance >= rangeSqr;

		// Only the water case counts as a fizzle. Timeout and range produce a normal impact, with
		// its effects and sound.
		if(despawnInWater || timeUp || outOfRange) {
			Impact(transform.position, transform.forward * -1f, despawnInWater, null);
		}
	}

	public void Impact(Vector3 hitPoint, Vector3 hitNormal, bool fizzle, Rigidbody wasHit) {
		// The guard makes Impact run once per firing, even when hits and expiry land in the same
		// frame.
		if(impacted)
			return;

		impacted = true;
		timeSinceImpact = 0f;

		Renderer r = GetComponent<Renderer>();
		if(r != null)
			r.enabled = false;

		if(trailObject) {
			Renderer rTrail = trailObject.GetComponent<Renderer>();
			if(rTrail != null)
				rTrail.enabled = false;
			trailObject.BroadcastMessage("TurnOff", null, SendMessageOptions.DontRequireReceiver);
		}

		
		// The point is pushed half a voxel against the normal, into the surface. This picks the
		// block that was hit rather than the empty voxel in front of it.
		Vector3 remove = hitPoint + (hitNormal * -0.5f);
		IntVec3 voxelSpace = TerrainManager.instance.WorldSpaceToWorldVoxel(remove);
		TerrainManager.instance.DestroyBlock(voxelSpace, hitNormal, true);

		if(wasHit != null && !wasHit.isKinematic)
			wasHit.AddForce(hitNormal * -5f);

		if(!fizzle && impactClip) {
			impactSource.pitch = Random.Range(0.5f, 1.5f);
			impactSource.PlayOneShot(impactClip, impactVolume);
		}

		if(fizzle && fizzleClip) {
			impactSource.pitch = Random.Range(0.5f, 1f);
			impactSource.PlayOneShot(fizzleClip, fizzleVolume);
		}

		if(trailSource && trailClip) {
			trailSource.Stop();
		}

		if(impactObject && !fizzle) {
			impactObject.SetActive(true);
			impactObject.BroadcastMessage("TurnOn", null, SendMessageOptions.DontRequireReceiver);
		}

		if(fizzleObject && fizzle) {
			fizzleObject.SetActive(true);
		}

		// This lets child components react to the impact. No receiver is required.
		BroadcastMessage("OnImpact", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Kill forces a non-fizzle impact at the current position, with an upward normal.
	/// </summary>
	public void Kill() {
		Impact(transform.position, Vector3.up, false, null);
	}

	public void ResetPoolState() {

		impacted = false;
		timeSinceImpact = 0f;
		fired = false;

		Renderer r = GetComponent<Renderer>();
		if(r != null)
			r.enabled = true;
		if(trailObject)
			trailObject.SetActive(false);
		if(impactObject)
			impactObject.SetActive(false);
		if(fizzleObject)
			fizzleObject.SetActive(false);
	}

	/// <summary>
	/// Fire only sets state and effects. Movement is left to other IProjectile components on the
	/// same object.
	/// </summary>
	public void Fire(Vector3 origin, Vector3 targetPos, Transform target, Vector3 inSpread, bool autoTrajectory) {

		fired = true;
		startPosition = origin;
		timeSinceFired = 0f;

		// With an empty fireClips array, the fire sound is skipped.
		if(fireClips.Length > 0) {
			AudioClip fire = fireClips[Random.Range(0, fireClips.Length)];
			impactSource.pitch = Random.Range(0.5f, 1.5f);
			impactSource.PlayOneShot(fire, fireVolume);
		}

		if(trailClip) {
			trailSource.pitch = Random.Range(0.8f, 1.3f);
			trailSource.Play();
		}

		if(trailObject != null) {
			trailObject.SetActive(true);
			trailObject.BroadcastMessage("TurnOn", null, SendMessageOptions.DontRequireReceiver);
		}
	}


	


}
