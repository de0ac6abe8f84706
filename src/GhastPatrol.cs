/*
 * Travel state for a ghast: plays the idle animation, goes to Aggro when a target is seen with the
 * shield off, and returns to Idle once movement has halted.
 */
using UnityEngine;

public class GhastPatrol : State {

    public GhastAI ai;

    private float timeInState = 0f;

    public GhastPatrol()
    {
        label = StateLabel.Patrol;
    }

    public override void Initialize()
    {
        ai = (GhastAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        timeInState = 0f;
        ai.animator.SetTrigger("idle");
    }

    public override void ExitState()
    {

    }

    public override void Update()
    {
        timeInState += Time.deltaTime;

        if (ai.currentTarget != null && ShieldManager.instance.on == false)
        {
            parent.TransitionTo(StateLabel.Aggro);
        }
        else if (timeInState > 2f && ai.voxelMovement.halted == true)
        {
            parent.TransitionTo(StateLabel.Idle);
        }
    }
}
