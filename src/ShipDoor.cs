/*
 * Guards leaving the level. The door starts locked, is changed through LockDoor and UnlockDoor,
 * and is unlocked at Start in developer mode.
 */
using UnityEngine;

public class ShipDoor : MonoBehaviour {
	public static ShipDoor instance;

	public Ship ship;

	private InteractableItem interactable;

	private bool doorLocked = true;

	void Awake() {
		instance = this;
		doorLocked = true;
	}

	void Start() {
		interactable = GetComponent<InteractableItem>();
		if (ArgonDebugMode.instance.developing) {
			UnlockDoor();
		}
	}

	public void TryLeaveLevel() {
		if (doorLocked) {
			HUDNotifications.instance.AddMessage("Cannot leave. You have unfinished business here.", false);
			return;
		}
		if (!ship.furnaceOn) {
			HUDNotifications.instance.AddMessage("Ship not powered. Add 1 Ship Fuel to furnace.", false);
			return;
		}

		// Disabling the interactable blocks another leave attempt once levelComplete is set.
		interactable.enabled = false;
		ArgonMain.instance.levelComplete = true;

	}

	public void LockDoor() {
		doorLocked = true;
	}

	public void UnlockDoor() {
		doorLocked = false;
	}
}
