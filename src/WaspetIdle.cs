/*
 * Holds the waspet halted for a random 1 to 4 seconds, switching to Attack at once if a target
 * appears. After that it sets a random flight point as the movement target and hands over to
 * Patrol.
 */
using UnityEngine;
using radium;

public class WaspetIdle : State {

	public WaspetAI ai;

    float timeInState;
    float randIdleTime = 2f;

    TerrainManager terrain; // helper

    public WaspetIdle () { 
        label = StateLabel.Idle; 
        // Read when the state is built in WaspetAI.Awake, so TerrainManager.instance must already
        // exist by then.
        terrain = TerrainManager.instance;
    }

    public override void Initialize () {
        ai = (WaspetAI)parent.monoBehavior;
    }

    public override void EnterState () {
        timeInState = 0f;
        randIdleTime = Random.Range(1f, 4f);
        ai.voxelMovement.halted = true;
    }

    public override void Update () {

        timeInState += Time.deltaTime;

        if (ai.currentTarget != null) {
            parent.TransitionTo(StateLabel.Attack);
            return;
        }

        if (timeInState > randIdleTime) {
            Vector3 p = AIUtils.GetRandFlightPatrolPoint(terrain, ai.gameObject.transform.position, 30f, 50f);
            ai.voxelMovement.target = p;
		    parent.TransitionTo(StateLabel.Patrol);
		    return;
		}

    }

}
