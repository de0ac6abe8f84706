/*
 * Chases the current target at a raised speed. It switches to Die once within four units of the
 * target, or to Patrol toward the last seen position once the target is lost.
 */
using UnityEngine;
using radium;

public class WaspetAttack : State {

	public WaspetAI ai;

    Vector3 lastTargetLocation;
    float origSpeed = 0f;

    public WaspetAttack () { label = StateLabel.Attack; }

    public override void Initialize () {
        ai = (WaspetAI)parent.monoBehavior;
    }

    public override void EnterState () {
        // Assumes currentTarget is set; Idle and Patrol enter this state only when it is.
        lastTargetLocation = ai.currentTarget.target.targetTransform.position;
        ai.voxelMovement.target = lastTargetLocation;
        origSpeed = ai.voxelMovement.movementSpeed;
        ai.voxelMovement.orientToPath = true;
        ai.voxelMovement.movementSpeed = 10f;
        ai.aiAudio.PlayAggroSound();
        MusicManager.instance.PlayerIsInDanger();
    }

    public override void ExitState () {
        ai.voxelMovement.orientToPath = true;
        ai.voxelMovement.movementSpeed = origSpeed;
    }

    public override void Update () {

        if (ai.currentTarget == null) {
            ai.voxelMovement.target = lastTargetLocation;
            parent.TransitionTo(StateLabel.Patrol);
            return;
        }

        lastTargetLocation = ai.currentTarget.target.targetTransform.position;
        float targetDelta = (lastTargetLocation - ai.voxelMovement.target).magnitude;
        // Retargets only after the target has drifted more than three units, because each target
        // change beyond VoxelMovement's maxTargetDelta queues a new path and restarts movement
        // from that path's start.
        if (targetDelta > 3f) {
	        ai.voxelMovement.target = lastTargetLocation;
    	}

        float distance = (lastTargetLocation - ai.transform.position).magnitude;
        if (distance <= 4f) {
        	ai.GetComponentInChildren<SprayLoot>().enabled = false; // no loot when exploding on the target
	        parent.TransitionTo(StateLabel.Die);
	        return;
        }

    }

}
