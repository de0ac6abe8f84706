using UnityEngine;
using System.Collections;

/// <summary>
/// Moves the camera between two fixed transforms with an eased blend lasting a fixed 5 seconds.
/// </summary>
public class GlobeCamAnim : MonoBehaviour {
	
	public Transform startLocation;
	public Transform endLocation;
	private float pVel;
	private float param;
	private Transform start;
	private Transform target;
	
	// Use this for initialization
	void Start ()
	{
		StartLevel();
	}
	
	public void StartLevel ()
	{	
		start = startLocation;
		target = endLocation;
		StartCoroutine(Zoom());
	}
	
	/// <summary>
	/// Reverses the direction, but Zoom still snaps to startLocation first, so the view jumps
	/// before blending back.
	/// </summary>
	public void LeaveLevel()
	{
		start = endLocation;
		target = startLocation;
		StartCoroutine(Zoom());
	}
	
	IEnumerator Zoom()
	{
		transform.position = startLocation.position;
		transform.rotation = startLocation.rotation;
		float blendTime = 1.0f;
		float timeBlending = 0.0f;
		pVel = 0.0f;
		param = 0.0f;
		
		while(true)
		{
			timeBlending += Time.deltaTime;
			// SmoothDamp approaches 1 without quite reaching it, so the loop ends on time rather
			// than on arrival.
			param=Mathf.SmoothDamp (param, 1.0f, ref pVel, blendTime);
			transform.position = Vector3.Lerp (start.position, target.position, param);
			transform.rotation = Quaternion.Slerp (start.rotation, target.rotation, param);
			if (timeBlending >= 5.0f)
				break;
			yield return null;
		}
	}
}
