using UnityEngine;

public class ThirdPersonCam : MonoBehaviour {

	public TerrainManager terrain;
	public Transform lookAt;
	public LayerMask collisionMask = 1;
	public Transform desired;

	public float distance = 10f;
	public float height = 5f;
	public float heightDamping = 2f;
	public float rotationDamping = 3f;
	private float correctionSmooth = 20f;

	Transform xform;

	private float camStateDamping = 10f;
	private QuadJetCameraState camState;
	private TotalRayCastHit ray_hit;
	private float base_distance;
	private float base_height;
	private float lookAngle = 0;
	private float timeSinceClear = 0f;
	private Vector3 base_lookat;
	private InputControl input;

	void Start() {
		base_distance = distance;
		base_height = height;
		base_lookat = lookAt.localPosition;

		ray_hit = new TotalRayCastHit();
		xform = this.GetComponent<Transform>();

		terrain = TerrainManager.instance;

		input = InputControl.instance;

		camState = QuadJetCameraState.CENTER;
	}

	void Update() {
		if (input.selectDownPress) {
			// Down from ABOVE cancels to CENTER, otherwise it goes to BELOW; Up mirrors this, and
			// Left and Right follow the same pattern.
			camState = (camState != QuadJetCameraState.ABOVE) ? QuadJetCameraState.BELOW : QuadJetCameraState.CENTER;
		}
		if (input.selectUpPress) {
			camState = (camState != QuadJetCameraState.BELOW) ? QuadJetCameraState.ABOVE : QuadJetCameraState.CENTER;
		}
		if (input.selectLeftPress) {
			if (camState != QuadJetCameraState.RIGHT) {
				camState = QuadJetCameraState.LEFT;
			}
			else { // from right, return to center
				camState = QuadJetCameraState.CENTER;
			}
		}
		if (input.selectRightPress) {
			if (camState != QuadJetCameraState.LEFT) {
				camState = QuadJetCameraState.RIGHT;
			}
			else { // from left, return to center
				camState = QuadJetCameraState.CENTER;
			}
		}
		// edit the camera state based on selectState
		float destdist = 0f;
		// reset lookat pos
		Vector3 temp_base_lookat = base_lookat;
		if (camState == QuadJetCameraState.ABOVE) { // Triangle
			height = 6; // height of the camera from the center
			destdist = 3; // distance of the camera from the center
			lookAngle = 0f; // angle of the camera from the center
			temp_base_lookat.z = 1.5f; // how far from the center of the lookat target?
		}
		else if (camState == QuadJetCameraState.BELOW) { // X
			height = -6f; // height of the camera from the center
			destdist = 3f;
			lookAngle = 0f;
			temp_base_lookat.z = -1f;
		}
		else if (camState == QuadJetCameraState.LEFT) { // Square
			height = base_height;
			destdist = base_distance;
			lookAngle = 130f;
			temp_base_lookat.z = 0f;
		}
		else if (camState == QuadJetCameraState.RIGHT) { // Circle
			height = base_height;
			destdist = base_distance;
			lookAngle = -130f;
			temp_base_lookat.z = 0f;
		}
		else if (camState == QuadJetCameraState.CENTER) {
			height = base_height;
			destdist = base_distance;
			lookAngle = 0f;
		}

		// Both lerps are frame-rate dependent exponential approaches, not fixed-time moves.
		lookAt.localPosition = Vector3.Lerp(lookAt.localPosition, temp_base_lookat, 5f * Time.deltaTime);
		// Height snaps per state while distance is eased.
		distance = Mathf.Lerp(distance, destdist, camStateDamping * Time.deltaTime);
	}

	void LateUpdate () {
		// Calculate the current rotation angles
		// main_cam
		float wantedRotationAngle = (lookAt.eulerAngles.y + lookAngle);
		float wantedHeight = lookAt.position.y + height;

		// cut_cam
		float currentRotationAngle = desired.eulerAngles.y;
		float currentHeight = desired.position.y;
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		// Damp the position of the y-axis
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler(0f, currentRotationAngle, 0f);
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		// Calculate the wanted position
		Vector3 wantedPosition = lookAt.position;
		// Positions the camera distance units behind lookAt along the damped yaw only; pitch of
		// the target is ignored.
		wantedPosition -= currentRotation * Vector3.forward * distance;
		// Set the height of the camera
		wantedPosition.y = currentHeight;
		desired.position = wantedPosition;
		// Do collision correction to make sure the camera isn't occluded by anything else
		// Approximate correction - no iteration, may still have parts of target obscured
		Vector3 ray_dir = (desired.position - lookAt.position).normalized;
		// The probe always uses base_distance, even when distance is shorter in ABOVE or BELOW.
		terrain.TotalRayCast(lookAt.position, ray_dir, base_distance, out ray_hit, collisionMask);
		if (ray_hit.touchedVoxel || ray_hit.touchedPhysx) {
			timeSinceClear = 0f;
			// Pulls 0.25 units in front of the hit so the near plane does not clip into the
			// obstacle.
			xform.position = Vector3.Lerp(xform.position, ray_hit.point - (ray_dir * 0.25f), Time.deltaTime * correctionSmooth);
		}
		else {
			// instantly snap back to correct position if obscured for too long
			timeSinceClear += Time.deltaTime;
			// timeSinceClear counts clear time: within the first second after an obstruction the
			// camera eases back, and after that it snaps to the desired position.
			if (timeSinceClear > 1f) {
				xform.position = desired.position;
			}
			else {
				// otherwise lerp back toward correct position
				xform.position = Vector3.Lerp(xform.position, desired.position, Time.deltaTime * correctionSmooth);
			}
		}
		// reset look angle based on quad states.
		desired.LookAt(lookAt);
		xform.LookAt(lookAt);
	}

}
