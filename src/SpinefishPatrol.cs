/*
 * Swims toward the point Idle chose and returns to Idle once movement halts. The 2 s minimum keeps
 * a halt at entry from bouncing straight back. This state does not check for targets.
 */
using UnityEngine;
using radium;

public class SpinefishPatrol : State
{
    public SpinefishAI ai;
    private float time_in_state = 0;

    public SpinefishPatrol()
    {
        label = StateLabel.Patrol;
    }

    public override void Initialize()
    {        
        ai = (SpinefishAI)parent.monoBehavior;
    }

    override public void EnterState()
    {
        time_in_state = 0f;

        ai.animator.SetTrigger("idle");
        ai.targetSwimSpeed = 1.5f;
    }

    override public void ExitState() {}

    override public void Update()
    {        
        time_in_state += Time.deltaTime;

        if (time_in_state > 2f && ai.voxelMovement.halted)
        {
            parent.TransitionTo(StateLabel.Idle);
            return;
        }
    }
}
