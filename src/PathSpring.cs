using UnityEngine;

public class PathSpring : MonoBehaviour 
{

	public float speed = 5;
	public Transform target;
	public int skipFrame;

	/// <summary>
	/// Snaps onto the target so the object does not glide in from where it spawned. The target must
	/// be assigned.
	/// </summary>
	void Start () 
	{
		transform.position = target.position;
		transform.rotation = target.rotation;

		skipFrame = Random.Range(1,3);
	}

	void OnEnable()
	{
		transform.position = target.position;
		transform.rotation = target.rotation;
	}

	void LateUpdate()
	{
		// skipping some frames to help ensure there are some consistencies
		// with which objects jump to new positions
		if(skipFrame % Time.frameCount == 0)
			return;
		
		// At 60 fps and speed 5, t is about 0.083, so each frame closes roughly 8% of the gap.
		// Lerp clamps t at 1, so a very slow frame snaps.
		float t = Time.deltaTime * speed;

		transform.position = Vector3.Lerp(transform.position, target.position, t);
		transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, t);
	}
}
