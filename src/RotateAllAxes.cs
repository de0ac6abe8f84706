/*
 * Spins the object about all three axes, each speed being degrees per second of smoothed frame
 * time.
 */
using UnityEngine;

public class RotateAllAxes : MonoBehaviour 
{
	public float xSpeed = 45;
	public float ySpeed = 45;
	public float zSpeed = 45;

	void Update () 
	{
		transform.Rotate(Time.smoothDeltaTime * xSpeed, 
		                 Time.smoothDeltaTime * ySpeed, 
		                 Time.smoothDeltaTime * zSpeed);
	}
}
