/*
 * Waits a random 1 to 4 s and switches to Aggro as soon as a target appears. Otherwise it asks
 * AIUtils for a flight patrol point from the current position with arguments 30 and 50, sends
 * movement there and switches to Patrol.
 */
using UnityEngine;
using radium;

public class VileShamanIdle : State
{
    public VileShamanAI ai;
    private float timeInState = 0f;

    private float randIdleTime = 2f;
    private TerrainManager terrain;

    public VileShamanIdle()
    {       
        label = StateLabel.Idle;
        // Captured at construction, so TerrainManager.instance must already exist.
        terrain = TerrainManager.instance;
    }

    override public void Initialize()
    {        
        ai = (VileShamanAI)parent.monoBehavior;
    }

    public override void EnterState()
    {        
        timeInState = 0f;
        randIdleTime = Random.Range(1f, 4f);

        ai.animator.SetTrigger("idle");
    }

    public override void ExitState()
    {
    }

    public override void Update()

    {        
        timeInState += Time.deltaTime;

        if (ai.current_target != null)
        {
            parent.TransitionTo(StateLabel.Aggro);
            return;
        }
        if (timeInState > randIdleTime)
        {            
            Vector3 point = AIUtils.GetRandFlightPatrolPoint(terrain, ai.gameObject.transform.position, 30, 50);            
            ai.voxelMovement.target = point;
            parent.TransitionTo(StateLabel.Patrol);
            return;

        }
    }
}
