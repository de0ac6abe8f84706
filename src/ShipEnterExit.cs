using UnityEngine;

public class ShipEnterExit : MonoBehaviour {

	GameObject fps_camera_obj;
	GameObject fps_player_obj;
	GameObject fps_weapons_obj;
	FPSMovement fpsMovement;

	public GameObject mainCamera;
	public GameObject jetCamera;
	public GameObject shipMain;
	public GameObject accessories;

	public bool shipOccupied;
	public bool canEnterShip;

	private Transform camTransform;

	void Start() {
		camTransform = Camera.main.transform;
		// Get references.
		fps_camera_obj = GameObject.Find("!!!FPS Camera");
		fps_player_obj = GameObject.Find("!!!FPS Player");
		fps_weapons_obj = GameObject.Find("!!!FPS Weapons");
		fpsMovement = fps_player_obj.GetComponent<FPSMovement>();
	}

	void OnTriggerEnter(Collider other) {
		if (!shipOccupied) {
			if (other.gameObject.tag == "Player") {
				canEnterShip = true;
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.gameObject.tag == "Player") {
			canEnterShip = false;
		}
	}

	void OnTriggerStay(Collider other) {
		if (other.gameObject.tag != "Player") return;
		// check if I valid to get in (enter behavior)
		Vector3 dir = base.gameObject.transform.position - camTransform.position;
		float dot = Vector3.Dot(camTransform.forward, dir.normalized);
		// Entry needs the camera to face the ship within about 37 degrees (cos 0.8) and the ship
		// to be empty. This overrides whatever OnTriggerEnter set.
		canEnterShip = !shipOccupied && dot > 0.8f;
	}

	/// <summary>
	/// active true means the player leaves the ship on foot; false means the player is seated and
	/// controls are handed to the ship.
	/// </summary>
	public void TogglePlayer(bool active) {
		if (active) {
			// set position above and before the plane from the air entrance.
			Vector3 playerPos = transform.position;
			playerPos += new Vector3(0f, 3f, 0f);
			// Exit point is 3 units up and 2 units behind the entrance's forward axis.
			playerPos += transform.forward * -2;// given in local space
			fps_player_obj.transform.position = playerPos;
			// make hle player look toward the interior of the ship (plane)
			Vector3 lookDir = Vector3.forward;
			Vector3 toPlane = transform.position - playerPos;
			lookDir.y = 0;
			toPlane.y = 0;
			// force camera to first person
			ToggleTargetCam cam = mainCamera.GetComponent<ToggleTargetCam>();
			cam.target = ToggleTargetCam.TargetCameraEnum.FPS;
			// remove as child of the ship entrance
			fps_player_obj.transform.parent = null;
		}
		else {
			// attach the player to the ship
			fps_player_obj.transform.parent = shipMain.transform;
			fps_player_obj.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
			fps_player_obj.transform.localRotation = Quaternion.identity;
			canEnterShip = false;
		}
		fps_camera_obj.SetActive(active);
		fps_weapons_obj.SetActive(active);
		fpsMovement.inVehicle = !active;
		fpsMovement.exitVehicleDelay = 1f; // delay for one second before allowing a player to exit the vehicle
		Rigidbody playerBody = fps_player_obj.GetComponent<Rigidbody>();
		// The player body is kinematic while seated so physics does not fight the parenting to the
		// ship.
		playerBody.isKinematic = !active;
		TerrainCollisionGenerator gen = fps_player_obj.GetComponent<TerrainCollisionGenerator>();
		// Terrain collision generation is tied to the player being on foot.
		gen.enabled = active;
	}

	public void ToggleShip(bool active) {
		// turn on the ship camera
		if (active) {
			ToggleTargetCam cam = mainCamera.GetComponent<ToggleTargetCam>();
			cam.target = ToggleTargetCam.TargetCameraEnum.SHIP;
		}

		// Assumes an AITarget on this object or a parent; enemies target the ship only while it is
		// flown.
		AITarget t = base.gameObject.GetComponentInParent(typeof(AITarget)) as AITarget;
		t.targetActive = active;
		accessories.SetActive(active);

		// deactivate gravity when flying
		shipMain.GetComponent<Rigidbody>().useGravity = !active;
		// activate artificial stability when flying
		shipMain.GetComponent<ShipGyro>().flying = active;
		// enable movement only when piloting
		shipMain.GetComponent<ShipController>().enabled = active;
		// register player inside the plane
		shipOccupied = active;
		// update jet camera
		jetCamera.transform.position = base.transform.position;
		jetCamera.transform.rotation = base.transform.rotation;
		jetCamera.SetActive(active);
	}

	/// <summary>
	/// Unsigned angle signed by the cross product's y, giving a left or right turn about world up.
	/// </summary>
	float SignedAngle(Vector3 a, Vector3 b) {
		float y = Vector3.Angle(a, b);
		return y * Mathf.Sign(Vector3.Cross(a, b).y);
	}
}
