/*
 * A state under the Aggro label whose enter and update do nothing, so the mother stays idle in it
 * until something else changes state.
 */
using UnityEngine;

public class SilkenMotherAggro : State {

	public SilkenMotherAI ai;

	/* Initialization */

	public SilkenMotherAggro() {
		this.label = StateLabel.Aggro;
	}

	public override void Initialize() {
		this.ai = (SilkenMotherAI) this.parent.monoBehavior;
	}

	/* State Interface */
	public override void EnterState() {

	}

	public override void Update() {

	}

}
