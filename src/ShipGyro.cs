using UnityEngine;

public class ShipGyro : MonoBehaviour {

	[HeaderAttribute("Rotation Stabilization")]
	public bool flying = false;

	// The stability value determines how much rotation will be applied to correct the orientation.
	// Note a value too high, and you risk an "over correct", similiar to a PID controller overshooting 
	// The speed, similiar to the stability value. Determines how fast the plane stabilizes itself.
	// Rigidbody.
	private Rigidbody body;
	private float stability;
	private float speed;

	private float gyroStability = 6;
	private float gyroSpeed = 8;

	// Causes the plane to randomly bob up and down, creating a hovering effect.
	private Vector3 rand_hover_force;
	// Causes the plane to randomly wobble along it's z axis, creating a naturally floating effect.
	private Vector3 rand_torque_force;

	[HeaderAttribute("Sea Floor")]
	public float minAltitude = 11f;

	// The amount of force to be applied to keep the plane hovering
	private Vector3 hover_force;

	// Performs setup of the vectors, along with grabbing the rigidbody that this script should be attached to.
	void Start() {
		body = GetComponent<Rigidbody>();
		//Keeps the plane hovering after the stabilization occurs
		hover_force = new Vector3(0, 150, 0);
	}

	void Update() {
		// randomness
		if (!flying) {
			// On the ground, damping uses equal values (ratio 1); in flight, stability 6 over
			// speed 8 gives a 0.75 ratio.
			stability = 10;
			speed = 10;
		}
		else {
			stability = gyroStability;
			speed = gyroSpeed;
		}

		// Perlin noise is remapped from 0..1 to -1..1. The same value drives x and z, so the
		// wobble is diagonal; hover bob is ±5.
		float p = Mathf.PerlinNoise(Time.timeSinceLevelLoad * 0.5f, 0) * 2 - 1;
		float s = Mathf.Sin(Time.timeSinceLevelLoad * 2.5f) * 5;
		rand_torque_force.Set(p * 10.1f, 0, p * 10.1f);
		rand_hover_force.Set(0, s, 0);
	}

	// Every Physics cycle, perform stabilization, if needed.
	void FixedUpdate() {
		//Dampen the angular velocity, proportional to the current angular velocity and the stability value.
		//The basic idea behind this, is the stability adjusts how fast the plane will rotate on untargeted axees.
		//The larger the stability is, the faster the angular velocity will reach 0, on the other axees.
		//The speed changes how much the dampening effect takes place.
		float na = GetComponent<Rigidbody>().angularVelocity.magnitude * 57.29578f * stability / speed;
		Vector3 da = Quaternion.AngleAxis(na, GetComponent<Rigidbody>().angularVelocity) * transform.up;
		Vector3 T = Vector3.Cross(da, Vector3.up);
		Vector3 na2 = T * speed * speed + rand_torque_force;
		body.AddTorque(na2);

		// Hover lift (150 up plus the bob) applies only at or below minAltitude, so above it the
		// ship has no upward force.
		if (transform.position.y <= minAltitude) {
			body.AddForce(hover_force + rand_hover_force);
		}
	}

}
