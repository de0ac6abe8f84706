/*
 * Idle state for the mother. It plays the idle animation, waits 2 to 3 s, then sets a movement
 * target up to 25 units from spawnHome and switches to Patrol. It never checks for targets, so an
 * idle mother reaches Attack only through Patrol.
 */
using UnityEngine;

public class SilkenMotherIdle : State {

	public SilkenMotherAI ai;

	private float timeLeft;

	/* Initialization */

	public SilkenMotherIdle() {
		this.label = StateLabel.Idle;
	}

	public override void Initialize() {
		this.ai = (SilkenMotherAI) this.parent.monoBehavior;
	}

	/* State Interface */
	public override void EnterState() {
		timeLeft = Random.Range(2f, 3f);
		ai.animator.SetTrigger("idle");
	}

	public override void ExitState() {

	}

	public override void Update() {
		timeLeft -= Time.deltaTime;
		if(timeLeft <= 0) {
			Vector3 offset = Random.insideUnitSphere * 25;
			ai.voxelMovement.target = ai.spawnHome + offset;
			this.parent.TransitionTo(StateLabel.Patrol);
		}
	}

}
