using UnityEngine;

public class RotateXAxis : MonoBehaviour {

	public float speed = 1.5f;


	// Update is called once per frame
	void Update () {
		// Speed is in degrees per second, so 1.5 takes 240 seconds for a full turn.
		transform.Rotate((Time.smoothDeltaTime * speed), 0, 0);
	}
}
