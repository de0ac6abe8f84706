/*
 * Turns flight input into a force and torque for the ship's rigidbody. Update computes them from
 * input each frame, and FixedUpdate applies them every physics step.
 */
using UnityEngine;

public class ShipController : MonoBehaviour {

	InputControl input;
	Rigidbody body;

	Vector3 force;
	Vector3 torque;

	// Movement
	float lift = 40;
	float strafe = 40;
	float forward = 40;
	float turn = 12f;
	float pitch = 0.2f;
	float bank = 0.2f;

	void Start() {
		input = InputControl.instance;
		body = GetComponent<Rigidbody> ();
	}

	void Update() {
		float u = input.lookY * lift; // up down
		float yaw = input.lookX * turn;

		float v = input.moveX * strafe; // left_right
		float s = input.moveY * forward; // forward_backwards
		// Full forward input gives 40 force plus 8 pitch torque about the right axis.
		float pitch2 = s * pitch; // nose up down
		float roll2 = v * -bank; // roll

		// Forward and right are flattened to the horizontal plane so that tilting the ship does
		// not turn forward thrust into climb.
		Vector3 f = body.transform.localToWorldMatrix.GetColumn(2);
		f.y = 0;
		f.Normalize ();

		Vector3 r = body.transform.localToWorldMatrix.GetColumn(0);
		r.y = 0;
		r.Normalize ();

		Vector3 vf = f * s;
		Vector3 vr = r * v;
		Vector3 vu = Vector3.up * u;
		force = vf + vr + vu;

		Vector3 yf = f * roll2;
		Vector3 yr = r * pitch2;
		Vector3 yu = Vector3.up * yaw;
		torque = yf + yr + yu;
	}

	void FixedUpdate() {
		body.AddForce (force);
		body.AddTorque (torque);
	}
}
