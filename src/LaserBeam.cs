/*
 * Each frame, draws a two-point line from this object along its forward axis, ending at the first
 * terrain ray hit within maxLength or at full length, and shows the hit marker only when something
 * was hit.
 */
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(LineRenderer))]
public class LaserBeam : MonoBehaviour {

	public GameObject laserHitObject;
	public LayerMask collisionMask;

	TerrainManager terrain;
	public float noise = 1f;
	public float maxLength = 50f;

	TotalRayCastHit ray_hit;

	Vector2 uv_offset;

	LineRenderer lineRenderer;
	Transform myTransform;
	public Color color = Color.red;



	void Start() {
		terrain = TerrainManager.instance;
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.SetColors(color, color);
		myTransform = transform;
	}

	void LateUpdate() {

		Vector3 endPos = Vector3.zero;

		// LateUpdate runs after every Update, so the beam uses this frame's final transform.
		if(terrain.TotalRayCast(myTransform.position, myTransform.forward, maxLength, out ray_hit, collisionMask)) {
			endPos = ray_hit.point;
			laserHitObject.transform.position = endPos;
			laserHitObject.SetActive(true);
		} else {
			endPos = myTransform.position + (myTransform.forward * maxLength);
			laserHitObject.SetActive(false);
		}

		lineRenderer.SetPosition(0, myTransform.position);
		lineRenderer.SetPosition(1, endPos);
	
	}


	

}
