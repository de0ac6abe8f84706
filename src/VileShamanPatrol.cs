/*
 * Flies toward the point Idle chose and switches to Aggro on any target. It returns to Idle once
 * movement halts after at least 2 s, which keeps a halt at entry from bouncing straight back.
 */
using UnityEngine;
using radium;

public class VileShamanPatrol : State
{
    public VileShamanAI ai;
    private float time_in_state = 0;

    public VileShamanPatrol()
    {
        label = StateLabel.Patrol;
    }

    override public void Initialize()
    {        
        ai = (VileShamanAI)parent.monoBehavior;
    }

    override public void EnterState()
    {
        time_in_state = 0f;

        ai.animator.SetTrigger("idle");
    }

    override public void ExitState() {}

    override public void Update()
    {
        
        time_in_state += Time.deltaTime;

        if (ai.current_target != null)
        {
            parent.TransitionTo(StateLabel.Aggro);
            return;
        }

        if (time_in_state > 2f && ai.voxelMovement.halted)
        {
            parent.TransitionTo(StateLabel.Idle);
            return;
        }

        
    }

}
