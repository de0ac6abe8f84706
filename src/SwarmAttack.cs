/*
 * Pursues the target chosen by Idle. Drifting beyond MAX_DIST_FROM_HOME forces Reset. A missing or
 * inactive target, or one more than 30 units from home (not from the swarm), ends in Idle.
 * Movement is re-aimed only after it halts with the target more than 5 units away.
 */
using UnityEngine;

public class SwarmAttack : State
{
    private SwarmAI ai;

    public SwarmAttack()
    {
        label = StateLabel.Attack;
    }

    override public void Initialize()
    {
        ai = (SwarmAI)parent.monoBehavior;
    }

    override public void EnterState()
    {
        // Needs targetToAttack to be set; Idle assigns it just before switching here.
        ai.voxelMovement.target = ai.targetToAttack.target.transform.position;
    }

    override public void ExitState() { }

    override public void Update()
    {
        float distFromHome = (ai.home.position - ai.transform.position).magnitude;

        if (distFromHome > SwarmAI.MAX_DIST_FROM_HOME)
        {
            parent.TransitionTo(StateLabel.Reset);
            return;
        }

        float distToTarget = float.PositiveInfinity;
        if (ai.targetToAttack != null)
            distToTarget = (ai.home.position - ai.targetToAttack.target.transform.position).magnitude;

        if (ai.targetToAttack == null || ai.targetToAttack.target.targetActive == false || distToTarget > 30)
        {
            parent.TransitionTo(StateLabel.Idle);
            return;
        }

        if (ai.voxelMovement.halted)
        {
            float dist = Vector3.Distance(ai.targetToAttack.target.targetTransform.position, ai.transform.position);

            if (dist > 5f)
            {
                ai.voxelMovement.target = ai.targetToAttack.target.targetTransform.position;
            }
        }
    }
}
