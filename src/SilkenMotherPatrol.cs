/*
 * Patrol state for the mother. After more than 1 s with a target it switches to Attack, and after
 * more than 2 s once movement halts it returns to Idle.
 */
using UnityEngine;

public class SilkenMotherPatrol : State {

	public SilkenMotherAI ai;

	private float timeInState;

	/* Initialization */

	public SilkenMotherPatrol() {
		this.label = StateLabel.Patrol;
	}

	public override void Initialize() {
		this.ai = (SilkenMotherAI) this.parent.monoBehavior;
	}

	/* State Interface */
	public override void EnterState() {
		timeInState = 0;
	}

	public override void Update() {
		timeInState += Time.deltaTime;
		
		// Even a target present on entry is ignored for the first second, so the mother starts
		// toward its patrol point before attacking.
		if(timeInState > 1 && ai.currentTarget != null) {
			this.parent.TransitionTo(StateLabel.Attack);
			return;
		}
		
		if(timeInState > 2 && ai.voxelMovement.halted) {
			this.parent.TransitionTo(StateLabel.Idle);
			return;
		}
		
	}

}
