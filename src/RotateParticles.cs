using UnityEngine;

public class RotateParticles : MonoBehaviour {

	public float mprSpeed = 1.75f;

	// Update is called once per frame
	void Update ()
	{
		// mprSpeed is in degrees per second about local Y.
		transform.Rotate(0, Time.deltaTime * mprSpeed, 0);
	}
}
