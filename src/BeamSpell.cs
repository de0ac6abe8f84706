/*
 * Keeps a beam spell's aim and on/off state in step with input. Each LateUpdate refreshes the
 * shared BaseSpell aim first, then sets the ready flag, points the beam and drains ammo per second
 * while fire is held.
 */
using UnityEngine;

public class BeamSpell : MonoBehaviour {
	public BaseSpell spell;
	public GameObject beamObject;
	public float ammoPerSecond = 20f;

	private IBeam beamComponent;
	private InputControl input;

	void Start() {
		input = InputControl.instance;
		beamComponent = beamObject.GetComponent<IBeam>();
	}

	void LateUpdate() {
		spell.UpdateAim();
		UpdateBeamFireState();
	}

	private void UpdateBeamFireState() {
		spell.isReady = CanFire();

		if (!spell.wandManager.IsWandReady() || !spell.isReady) {
			beamComponent.TurnOff();
			return;// cant even fire
		}

		// Set Beam Direction
		beamComponent.SetDirection(spell.barrelOrigin.transform.position, spell.aimTargetPos, spell.aimVector, spell.aimTargetNormal);
	
		// trigger / check if beam is on/off.
		if (input.fireHold && spell.isReady) {
			// consume ammo -> its based on seconds
			spell.ConsumeAmmo(ammoPerSecond * Time.deltaTime);
			beamComponent.TurnOn();
		}
		else {
			beamComponent.TurnOff();
		}
	}

	private bool CanFire() {
		// Starting the beam needs a full second of ammo, but keeping it on needs only this frame's
		// share. With 15 ammo an off beam cannot start (15 < 20), while at 60 fps a lit beam needs
		// about 0.33.
		float ammo = beamComponent.IsOn() ? ammoPerSecond * Time.deltaTime : ammoPerSecond;
		if (spell.GetAmmo() < ammo) {
			return false;
		}
		return true;
	}
}
