/*
 * Waits a random 1 to 4 seconds. It goes to Aggro when a target is seen and the shield is off;
 * otherwise, once the wait ends, it picks a random flight patrol point clamped outside the shield
 * and goes to Patrol.
 */
using UnityEngine;

public class GhastIdle : State {

    public GhastAI ai;

    private float timeInState;
    private float randIdleTime = 2f;

    TerrainManager terrain;

    public GhastIdle()
    {
        label = StateLabel.Idle;
        // Read in the constructor, so TerrainManager.instance must already exist when
        // GhastAI.Awake builds its states.
        terrain = TerrainManager.instance;
    }

    public override void Initialize()
    {
        ai = (GhastAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        timeInState = 0f;
        randIdleTime = UnityEngine.Random.Range(1f, 4f);
        if(ai.animator.isInitialized)
            ai.animator.SetTrigger("idle");
    }

    public override void Update()
    {
        timeInState += Time.deltaTime;

        // Checked before the timer, so a target seen with the shield off wins on any frame.
        if (ai.currentTarget != null && ShieldManager.instance.on == false)
        {
            parent.TransitionTo(StateLabel.Aggro);
        }
        else if (timeInState > randIdleTime)
        {
            Vector3 patrolTarget = AIUtils.GetRandFlightPatrolPoint(terrain, ai.gameObject.transform.position, 30f, 50f);
            ai.voxelMovement.target = ShieldManager.instance.ClampOutsideShield(patrolTarget);
            parent.TransitionTo(StateLabel.Patrol);
        }
    }
}
