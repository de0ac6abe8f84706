/*
 * Walking state for a HellKnightAI: sets the walk blend values to forward 1 and sideways 0 on
 * entry and zeroes them on exit. Each frame it matches walk_fwd to whether movement has halted,
 * goes to Aggro on a target, and goes back to Idle after 2 seconds once halted.
 */
using UnityEngine;

public class HellKnightPatrol : State {

    public HellKnightAI ai;

    private float time_in_state;

    public HellKnightPatrol()
    {
        label = StateLabel.Patrol;
    }

    public override void Initialize()
    {
        ai = (HellKnightAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        time_in_state = 0f;
        ai.animator.SetFloat("walk_fwd", 1.0f);
        ai.animator.SetFloat("walk_left", 0.0f);
        ai.voxelMovement.movementSpeed = HellKnightAI.MOVE_SPEED;
    }

    public override void ExitState()
    {
        ai.animator.SetFloat("walk_fwd", 0.0f);
        ai.animator.SetFloat("walk_left", 0.0f);
    }

    public override void Update()
    {
        time_in_state += Time.deltaTime;

        if (ai.currentTarget != null)
        {
            parent.TransitionTo(StateLabel.Aggro);
        }
        else
        {
            // Keeps the walk animation in step with actual movement, so a halted knight stands
            // still while it waits out the 2 seconds.
            if (ai.voxelMovement.halted == true)
            {
                ai.animator.SetFloat("walk_fwd", 0.0f);
            }else{
                ai.animator.SetFloat("walk_fwd", 1.0f);
            }

            // Both conditions must hold; for example, halting after 1 second keeps the knight in
            // Patrol until the 2-second mark.
            if (time_in_state > 2f && ai.voxelMovement.halted == true)
            {
                parent.TransitionTo(StateLabel.Idle);
            }
        }

    }
}
