/*
 * Makes a Rigidbody float or sink once it dips below the water level, treating it as a sphere of
 * the given radius. On entering the water it raises drag and plays a splash with random pitch and
 * volume. Leaving the water or calling ResetPoolState restores the original drag. While in the
 * water it also gets a random torque every two seconds.
 */
using UnityEngine;

public class SimpleBuoyancy : MonoBehaviour
{
	[Header("Float as a Sphere")]
	public bool doFloat = true;
	public float radius = 0.2f;
	private float randBobOffset;

	private float waterHeight;
	private Rigidbody body;

	private float origDrag;
	private float origAngularDrag;

	private float timeSinceTorque;
	private bool inWater;

	private AudioSource source;
	private AudioClip splashClip;

	private float bobSpeed = 5f;
	private float bobMag = 5f;
	private float torqueMag = 2f;
	private float damping = 0.9f;
	private float sinkingSpeed = 0.5f;

	void Awake()
	{
		waterHeight     = TerrainManager.instance.waterLevel;
		body            = GetComponent<Rigidbody>();
		origDrag        = body.drag;
		origAngularDrag = body.angularDrag;
		source          = SoundUtils.AddAudioSource(gameObject, true);
		splashClip      = (AudioClip)Resources.Load("sounds/misc/small_water_splash", typeof(AudioClip));
		
		// A random phase so that separate objects do not bob in unison.
		randBobOffset   = Random.Range(0f, 100f);
	}

	void OnEnable()
	{
		inWater = false;
	}
	
	void FixedUpdate ()
	{
		float h = transform.position.y;
		
		if( h > waterHeight + radius )
		{
			if(inWater)
			{
				body.drag        = origDrag;
				body.angularDrag = origAngularDrag;
				inWater          = false;
			}
			
			return;
		}
		else 
		{
			if(!inWater)
			{
				inWater          = true;
				body.drag        = 5f;
				body.angularDrag = 0.5f;
				source.pitch     = Random.Range(0.6f, 1.5f);
				source.PlayOneShot(splashClip, Random.Range(0.1f, 0.3f));
			}
		}

		if(doFloat)
		{
			// Submersion fraction: 0 with the center one radius above the water, 1 at the water
			// line. With radius 0.2 and the center 0.1 below water it is 1.5, which is scaled to
			// 0.75.
			float heightInWater = 1 - ((h - waterHeight) / radius);
			heightInWater *= sinkingSpeed;

			// The upward force grows with depth and shrinks with upward velocity, which damps the
			// motion; two sine waves then add a vertical wobble.
			Vector3 forceAmount = -Physics.gravity * (heightInWater - body.velocity.y * damping);

			forceAmount.y += Mathf.Sin( (Time.time + randBobOffset) * bobSpeed) * bobMag * 0.5f;
			forceAmount.y += Mathf.Sin( (Time.time + randBobOffset) * bobSpeed * 0.2f) * bobMag;

			body.AddForce(forceAmount);
		} 
		else 
		{
			Vector3 g = -Physics.gravity * sinkingSpeed;
			body.AddForce(g);
		}
		
		timeSinceTorque += Time.deltaTime;
		
		if(timeSinceTorque > 2f)
		{
			timeSinceTorque = 0f;
			body.AddRelativeTorque(Random.insideUnitSphere * torqueMag);
		}
	}

	public void ResetPoolState()
	{
		body.drag        = origDrag;
		body.angularDrag = origAngularDrag;
		inWater          = false;
	}
}
