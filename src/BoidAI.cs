/*
 * Flies a rigidbody forward with constant thrust and turns it away from obstacles found by a ray
 * straight ahead.
 */
using UnityEngine;

public class BoidAI : MonoBehaviour {
	public float thrust = 10.0f;
	public float sightDistance = 20.0f;
	public float steeringForce = 5.0f;
	public LayerMask collisionMask;
	Rigidbody body;
	TotalRayCastHit hit;
    TerrainManager terrain;
    Vector3 force;

	// Use this for initialization
	void Start () {
        terrain = TerrainManager.instance;
        body = GetComponent<Rigidbody> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (terrain.TotalRayCast (transform.position, transform.forward, sightDistance, out hit, collisionMask)) {
			// The torque grows as the hit gets closer. A hit at half of sightDistance gives half
			// of steeringForce, and a hit at the ray origin gives the full amount. The turn is
			// always about the local up axis.
			float torque = (1 - (hit.point - transform.position).magnitude / sightDistance) * steeringForce;
			body.AddRelativeTorque (Vector3.up * torque);
		}
        force = transform.forward * thrust;
        body.AddForce(force);
	}
}
