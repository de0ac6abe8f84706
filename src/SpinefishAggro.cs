/*
 * Chases the current target, facing it horizontally, renewing the path goal every half second and
 * biting at most once per second within 2 units. Losing the target returns to Idle.
 */
using UnityEngine;
using radium;

public class SpinefishAggro : State
{
    public SpinefishAI ai;
    private float timeSinceNewTarget = 0;
    private float timeSinceAttack = 0;
    private Vector3 lastTargetLocation;

    public SpinefishAggro()
    {
        label = StateLabel.Aggro;
    }

    override public void Initialize()
    {
        ai = (SpinefishAI)parent.monoBehavior;
    }

    override public void EnterState()
    {
        timeSinceNewTarget = 0f;
        
        ai.animator.SetTrigger("idle");
        ai.voxelMovement.movementSpeed = 8f;

        // Needs currentTarget to be set; Idle enters this state only when it is.
        lastTargetLocation = ai.currentTarget.target.targetTransform.position;
    }

    override public void Update()
    {
        if (ai.currentTarget == null)
        {
            parent.TransitionTo(StateLabel.Idle);
            return;
        }

        lastTargetLocation = ai.currentTarget.target.targetTransform.position;
        
        Vector3 to_target = lastTargetLocation - ai.transform.position;
        float dist = to_target.magnitude;
        // Normalising before clearing y leaves a horizontal vector shorter than 1 when the target
        // is above or below. At a 45 degree climb, (0.71, 0.71, 0) becomes (0.71, 0, 0), which
        // also shortens the 0.5 pull-back on the path goal.
        to_target.Normalize();
        to_target.y = 0.0f;
        ai.voxelMovement.targetFacing = to_target;        

        if (ai.voxelMovement.halted)
        {
            ai.targetSwimSpeed = 0.2f;
        }
        else
        {
            ai.targetSwimSpeed = 2.5f;
        }

        timeSinceNewTarget += Time.deltaTime;
        if (timeSinceNewTarget > 0.5f)
        {
            ai.voxelMovement.target = lastTargetLocation - to_target * 0.5f;
            timeSinceNewTarget = 0f;
        }

        timeSinceAttack += Time.deltaTime;

        // dist is the full 3D distance taken before normalising. timeSinceAttack is not reset on
        // entry.
        if (timeSinceAttack > 1.0f && dist < 2f)
        {           
            ai.Attack();
            timeSinceAttack = 0.0f;
        }
    }
}
