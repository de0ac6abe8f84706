/*
 * Extends and retracts a beam for a timed burst, cutting it short where a terrain-aware raycast
 * hits. BeamOn sets a countdown and turns the beam on. Each frame, Update grows or shrinks the
 * length and clips it to the hit distance, and it hides the impact object once the beam is off and
 * fully retracted.
 */
using radium;
using UnityEngine;
public class AIBeamWeapon : MonoBehaviour
{
	public bool on;

	public float onSpeed = 1f;

	public float offSpeed = 1f;

	public BeamGenerator beam;

	public GameObject impact;

	public LayerMask hitMask;

	private TerrainManager terrain;

	private TotalRayCastHit hit;

	private Transform beamTransform;

	private float timeTillOff;

	private float fullLength;

	private float length;

	private float hitLength;

	private void Start()
	{
		terrain = TerrainManager.instance;
		beamTransform = beam.gameObject.transform;
		fullLength = beam.maxLength;
		beam.beamLength = 0f;
	}

	private void Update()
	{
		// Counts down every frame; BeamOff zeroes it so the next Update switches the beam off.
		timeTillOff -= Time.deltaTime;
		if (on && timeTillOff <= 0f)
		{
			on = false;
		}
		if (!on && beam.beamLength <= 0f)
		{
			impact.SetActive(value: false);
			return;
		}
		// The step is onSpeed or offSpeed per frame, not per second.
		length = Mathf.MoveTowards(length, on ? fullLength : 0f, on ? onSpeed : offSpeed);
		if (terrain.TotalRayCast(beamTransform.position, beamTransform.forward, length, out hit, hitMask))
		{
			// The distance from the beam origin to the hit point replaces the unobstructed length.
			hitLength = (beamTransform.position - hit.point).magnitude;
		}
		else
		{
			hitLength = length;
		}
		beam.beamLength = hitLength;
	}

	public void BeamOn(float time)
	{
		timeTillOff = time;
		on = true;
		impact.SetActive(value: true);
	}

	public void BeamOff()
	{
		timeTillOff = 0f;
	}
}
