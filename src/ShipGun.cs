/*
 * Keeps the ship gun level and aimed along its parent's forward, and starts or stops its effects
 * when fire is pressed or released.
 */
using UnityEngine;

public class ShipGun : MonoBehaviour{
	public GameObject gunMount;
	public F3DFXController fxController;
	private bool isFiring = false;
	private InputControl input;
	private Vector3 aimTarget;

	void Start() {
		input = InputControl.instance;
	}

	void Update() {
		// aim level with the mount, along its parent's forward
		aimTarget = gunMount.transform.position + gunMount.transform.parent.forward * 20f;
		aimTarget.y = gunMount.transform.position.y;
		gunMount.transform.LookAt(aimTarget);

		// fire logic
		if (!isFiring && input.fireHold) {
			isFiring = true;
			fxController.Fire();
		}
		if (isFiring && !input.fireHold) {
			isFiring = false;
			fxController.Stop();
		}
	}
}
