/*
 * Waits near home. A current target within 30 units of home is adopted and starts Attack, and
 * drifting beyond MAX_DIST_FROM_HOME starts Reset. Otherwise a halted swarm more than 5 units from
 * home is sent to the point 5 units in front of home.
 */
using UnityEngine;

public class SwarmIdle : State
{
    private SwarmAI ai;

    public SwarmIdle()
    {
        label = StateLabel.Idle;
    }

    override public void Initialize()
    {
        ai = (SwarmAI)parent.monoBehavior;
    }
   
    override public void EnterState() {}
    override public void ExitState() {}

    override public void Update()
    {
        if (ai.currentTarget != null)
        {
            float dist = (ai.home.position - ai.currentTarget.target.transform.position).magnitude;
            if (dist < 30f)
            {
                ai.targetToAttack = ai.currentTarget;
                parent.TransitionTo(StateLabel.Attack);
                return;
            }
        }

        float distFromHome = (ai.home.position - ai.transform.position).magnitude;
        
        if (distFromHome > SwarmAI.MAX_DIST_FROM_HOME)
        {
            parent.TransitionTo(StateLabel.Reset);
            return;
        }

        if (ai.voxelMovement.halted && distFromHome > 5f)
            ai.voxelMovement.target = GetHomeLocation();
    }

    private Vector3 GetHomeLocation()
    {
        return ai.home.position + ai.home.forward * 5f;
    }
}
