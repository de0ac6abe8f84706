/*
 * Idle state: the wisp halts with its clouds off, and after two seconds without a target picks a
 * flight patrol point and switches to Patrol; a target switches it to Attack at once.
 */
using UnityEngine;

public class NoxiousWispIdle : State {
    public NoxiousWispAI ai;
    float timeInState;
    TerrainManager terrain;

    /// <summary>
    /// Nothing in this class randomizes it, so the wait is always two seconds.
    /// </summary>
    float randIdleTime = 2f;

    public NoxiousWispIdle () : base()
    {
        label = StateLabel.Idle;
        terrain = TerrainManager.instance;
    }

    public override void Initialize()
    {
        ai = (NoxiousWispAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        timeInState = 0;
        ai.voxelMovement.halted = true;
        ai.CloudsOff();
    }

    public override void Update()
    {
        if (ai.currentTarget != null) {
            parent.TransitionTo(StateLabel.Attack);
        }
        else {
            timeInState += Time.deltaTime;

            if (timeInState > randIdleTime) {
                Vector3 p = AIUtils.GetRandFlightPatrolPoint(terrain, ai.gameObject.transform.position, 30f, 50f);
                ai.voxelMovement.target = p;
                parent.TransitionTo(StateLabel.Patrol);
            }
            else {
                return;
            }
        }
    }
}
