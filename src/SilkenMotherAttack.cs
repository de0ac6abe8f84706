/*
 * Attack state for the mother. While active it turns off path orientation and turns on look-at,
 * restoring both on exit. Each frame it faces the target horizontally, calls AttackTarget, and
 * repositions near the target when movement has halted. Losing the target returns it to Idle.
 */
using UnityEngine;

public class SilkenMotherAttack : State {

	public SilkenMotherAI ai;

	private float timeInState;

	private float timeStill;
	private float timeTillMove;

	/* Initialization */

	public SilkenMotherAttack() {
		this.label = StateLabel.Attack;
	}

	public override void Initialize() {
		this.ai = (SilkenMotherAI) this.parent.monoBehavior;
	}

	/* State Interface */
	public override void EnterState() {
		ai.voxelMovement.orientToPath = false;
		ai.lookAt.lookAt = true;
		timeInState = 0;
	}

	public override void ExitState() {
		ai.voxelMovement.orientToPath = true;
		ai.lookAt.lookAt = false;
	}

	public override void Update() {

		timeInState += Time.deltaTime;
		
		if(ai.currentTarget == null) {
			this.parent.TransitionTo(StateLabel.Idle);
			return;
		}

		ai.lookAt.target = ai.currentTarget.target.targetTransform;

		Vector3 facing = ai.currentTarget.target.targetTransform.position - ai.transform.position;
		// Normalised before y is zeroed, so the facing is horizontal but may be shorter than one.
		facing.Normalize();
		facing.y = 0;
		ai.voxelMovement.targetFacing = facing;

		ai.AttackTarget(ai.currentTarget);

		if(ai.voxelMovement.halted) {

			Vector3 dir = ai.transform.position - ai.currentTarget.target.targetTransform.position;
			dir.Normalize();

			// Picks a point 4 units from the target on the mother's side and moves at most 7 units
			// toward it. For example, with the mother at (20,0,0) and the target at the origin,
			// the point is (4,0,0) and the offset (-16,0,0) is clamped to (-7,0,0), so the new
			// target is (13,0,0).
			Vector3 targetAroundPosition = ai.currentTarget.target.targetTransform.position + dir * 4;

			Vector3 offset = targetAroundPosition - ai.transform.position;
			offset = Vector3.ClampMagnitude(offset, 7);

			ai.voxelMovement.target = ai.transform.position + offset;

		}

	}

}
