using UnityEngine;

public class PathSpringDirectional : MonoBehaviour 
{

	public float speed = 5;
	public Transform target;

	// the spring will calculate the velocity it's bringing this object towards
	[HideInInspector]
	public Vector3 velocity;
	
	private Vector3 lastPosition;

	void Start () 
	{
		transform.position = target.position;
		transform.rotation = target.rotation;
	}

	void OnEnable()
	{
		transform.position = target.position;
		transform.rotation = target.rotation;

		// Resetting lastPosition keeps the first velocity after enabling from spanning the jump to
		// the target.
		lastPosition = transform.position;
	}

	void LateUpdate()
	{
		float t = Time.deltaTime * speed;

		transform.position = Vector3.Lerp(transform.position, target.position, t);
		transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, t);

		// This is the displacement per frame, not per second, so it scales with frame time.
		velocity = transform.position - lastPosition;
		lastPosition = transform.position;
	}

	/* Returns a normalized vector indicating what direction this object is facing,
	 * with reference to it's parent object's forward vector. */
	public Vector3 GetFacingVectorRelativeToForward()
	{
		Quaternion quat = Quaternion.FromToRotation(transform.forward, velocity.normalized);
		return quat * Vector3.forward;
	}

	public float GetSpeed()
	{
		return velocity.magnitude;
	}
}
