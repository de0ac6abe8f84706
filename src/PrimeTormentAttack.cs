/*
 * Attack state for the boss. Each frame it faces a visible target, has the boss aim its eyes,
 * babble and run its attacks, and swoops to a random point near home when movement has stopped.
 * After a second without a target it sends the boss to the recorded target position and switches
 * to patrol.
 */
using UnityEngine;

public class PrimeTormentAttack : State {

	public PrimeTormentAI ai;

	private float randomeSwoopTime;
	private float timeSinceSwooped;
	private float timeSinceAttack;
	private Vector3 lastTargetLocation;

	/* Initialization */

	public PrimeTormentAttack() {
		this.label = StateLabel.Attack;
	}

	public override void Initialize()
	{
		this.ai = (PrimeTormentAI) this.parent.monoBehavior;
	}

	/* State Interface */

	public override void EnterState()
	{
		randomeSwoopTime = Random.Range(0.5f, 3f);
		timeSinceAttack = 0;
		// Recorded only on entry, so patrol heads to where the target stood when the attack began.
		// This line reads currentTarget, and Idle and Patrol only enter Attack when a target
		// exists.
		lastTargetLocation = ai.currentTarget.target.targetTransform.position;

	}

	public override void ExitState() {

	}

	public override void Update()
	{

		if(ai.currentTarget == null) {
			timeSinceAttack += Time.deltaTime;
			if(timeSinceAttack > 1f) {
				ai.voxelMovement.target = lastTargetLocation;
				this.parent.TransitionTo(StateLabel.Patrol);
			}
			return;
		}

		if(ai.currentTarget != null && ai.currentTarget.isVisible) {
			// Normalised before y is zeroed, so the facing is horizontal but may be shorter than
			// one.
			Vector3 facing = ai.currentTarget.direction;
			facing.Normalize();
			facing.y = 0;
			ai.voxelMovement.targetFacing = facing;
			ai.voxelMovement.orientToPath = false;
		}
		else {
			ai.voxelMovement.orientToPath = true;
		}

		ai.LookAtTarget();
		ai.PlayGibberish();
		ai.Attack();

		if(ai.voxelMovement.halted && timeSinceSwooped > randomeSwoopTime) {
			randomeSwoopTime = Random.Range(2f, 5);
			timeSinceSwooped = 0;
			// Picks a radius of 0 to 20 around home, then replaces y with 0 to 10, so wander
			// points sit at or above home height.
			Vector3 wanderTarget = UnityEngine.Random.insideUnitSphere * UnityEngine.Random.Range(0f, 20f);
			wanderTarget.y = UnityEngine.Random.Range(0f, 10f);
			wanderTarget = ai.homePosition + wanderTarget;
			ai.voxelMovement.target = wanderTarget;
		}

		timeSinceSwooped += Time.deltaTime;

		MusicManager.instance.PlayerIsInDanger();
	}

} // End of class: PrimeTormentAttack
