/*
 * Patrol state for the boss while it moves to the wander point set before entry. A target switches
 * it to Attack. Once more than 2 s have passed and movement has halted, it returns to Idle.
 */
using UnityEngine;

public class PrimeTormentPatrol : State {

	public PrimeTormentAI ai;

	private float timeInState;

	/* Initialization */

	public PrimeTormentPatrol() {
		this.label = StateLabel.Patrol;
	}

	public override void Initialize() {
		this.ai = (PrimeTormentAI) this.parent.monoBehavior;
	}

	/* State Interface */
	public override void EnterState() {
		timeInState = 0;
	}

	public override void Update() {
		timeInState += Time.deltaTime;

		if(ai.currentTarget != null) {
			this.parent.TransitionTo(StateLabel.Attack);
			return;
		}

		// Without the 2 s floor, the halted flag that Idle sets would end the patrol on its first
		// frame unless movement cleared it first.
		if(timeInState > 2 && ai.voxelMovement.halted) {
			this.parent.TransitionTo(StateLabel.Idle);
			return;
		}

		MusicManager.instance.PlayerIsInDanger();
	}

} // End of class: PrimeTormentPatrol
