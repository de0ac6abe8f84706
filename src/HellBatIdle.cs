/*
 * Idle state: the bat hovers in place for a random 1 to 4 seconds, then takes a point from
 * AIUtils.GetRandFlightPatrolPoint and switches to Patrol, unless a target appears first, which
 * switches it to Attack.
 */
using UnityEngine;

public class HellBatIdle : State {
    public HellBatAI ai;
    float timeInState;
    TerrainManager terrain;

    float randIdleTime = 2f;

    public HellBatIdle () : base()
    {
        label = StateLabel.Idle;
        // Read once at construction, which happens inside HellBatAI.Awake.
        terrain = TerrainManager.instance;
    }

    public override void Initialize()
    {
        ai = (HellBatAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        timeInState = 0;
        randIdleTime = Random.Range (1f, 4f);
        ai.animator.SetTrigger("hover");
        ai.spellLauncher.firing = false;
        ai.voxelMovement.halted = true;
    }

    public override void Update()
    {
        timeInState += Time.deltaTime;

        if (ai.currentTarget != null) {
            parent.TransitionTo(StateLabel.Attack);
        }
        else if (timeInState > randIdleTime) {
            Vector3 p = AIUtils.GetRandFlightPatrolPoint(terrain, ai.gameObject.transform.position, 30f, 50f);
            ai.voxelMovement.target = p;
            parent.TransitionTo(StateLabel.Patrol);
        }
        else{
            return;
        }
    }
}
