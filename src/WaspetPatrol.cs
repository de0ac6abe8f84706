/*
 * Waits while the waspet moves toward its patrol point, switching to Attack when a target appears
 * and back to Idle when movement halts.
 */
using UnityEngine;
using radium;

public class WaspetPatrol : State {

	public WaspetAI ai;

    float time_in_state;

    public WaspetPatrol () {
        label = StateLabel.Patrol;
    }

    public override void Initialize () {
        ai = (WaspetAI)parent.monoBehavior;
    }

    public override void EnterState () {
        time_in_state = 0f;
    }

    public override void Update () {

        time_in_state += Time.deltaTime;

        if (ai.currentTarget != null) {
            parent.TransitionTo(StateLabel.Attack);
            return;
        }

        // The two-second wait gives VoxelMovement time to pick up the new target, since only that
        // clears the halted flag Idle set.
        if (time_in_state > 2f && ai.voxelMovement.halted) {
            parent.TransitionTo(StateLabel.Idle);
        }
    }

}
