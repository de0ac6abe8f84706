/*
 * Idle state for a HellKnightAI: resets speed to MOVE_SPEED and waits 1 to 4 seconds. It goes to
 * Aggro on any target; otherwise it targets a random point within a 25-unit sphere and switches to
 * Patrol.
 */
using UnityEngine;

public class HellKnightIdle : State {

    public HellKnightAI ai;

    private float time_in_state;

    private float random_idle_time = 2f;

    public HellKnightIdle()
    {
        label = StateLabel.Idle;
    }

    public override void Initialize()
    {
        ai = (HellKnightAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        time_in_state = 0f;
        random_idle_time = UnityEngine.Random.Range(1f, 4f);
        ai.voxelMovement.movementSpeed = HellKnightAI.MOVE_SPEED;
    }

    public override void ExitState()
    {

    }

    public override void Update()
    {
        time_in_state += Time.deltaTime;

        // No shield check here, unlike the ghast states; any target triggers Aggro.
        if (ai.currentTarget != null)
        {
            parent.TransitionTo(StateLabel.Aggro);
        }
        else if (time_in_state > random_idle_time)
        {
            // insideUnitSphere includes height, so the point can be up to 25 units above or below
            // as well as to the side.
            Vector3 randVec = UnityEngine.Random.insideUnitSphere*25f;
            ai.voxelMovement.target = ai.gameObject.transform.position + randVec;
            parent.TransitionTo(StateLabel.Patrol);
        }
    }
}
