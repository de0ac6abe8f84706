/*
 * Idle state for the boss. It halts movement and plays the idle animation, and leaves for Attack
 * as soon as a target exists. After 1 to 4 s without one, it picks a wander point within 20 units
 * of home and 0 to 10 above it, then switches to Patrol.
 */
using UnityEngine;

public class PrimeTormentIdle : State {

	PrimeTormentAI ai;

	private float timeInState = 0;
	private float randIdleTime = 2;

	/* Initialization */

	public PrimeTormentIdle() {
		this.label = StateLabel.Idle;
	}

	public override void Initialize() {
		this.ai = (PrimeTormentAI) this.parent.monoBehavior;
	}

	/* State Interface */

	public override void EnterState() {

		this.timeInState = 0;
		this.randIdleTime = Random.Range(1f, 4f);

		this.ai.animator.SetTrigger("idle");

		this.ai.voxelMovement.halted = true;

	}

	public override void Update() {
		this.timeInState += Time.deltaTime;

		if(ai.currentTarget != null) {
			this.parent.TransitionTo(StateLabel.Attack);
			return;
		}

		if(timeInState > randIdleTime) {
			Vector3 wanderTarget = UnityEngine.Random.insideUnitSphere * UnityEngine.Random.Range(0f, 20f);
			wanderTarget.y = UnityEngine.Random.Range(0f, 10f);
			wanderTarget = ai.homePosition + wanderTarget;
			ai.voxelMovement.target = wanderTarget;
			this.parent.TransitionTo(StateLabel.Patrol);
			return;
		}

		// Danger music is signalled every frame the boss stays idle, even with no target.
		MusicManager.instance.PlayerIsInDanger();
	}

} //End of class: PrimeTormentIdle
