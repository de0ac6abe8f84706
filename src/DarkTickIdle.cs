/*
 * Idle state that waits a random 1 to 4 seconds, then sets a wander goal straight above or below
 * and switches to Patrol. A target switches it to Attack first.
 */
using UnityEngine;

public class DarkTickIdle : State
{
	public DarkTickAI ai;
	private float time_in_state;
	
	public DarkTickIdle()
	{
		label = StateLabel.Idle;
	}
	
    public override void Initialize()
	{
		ai = parent.monoBehavior as DarkTickAI;
	}

    private float random_idle_time = 2f;
	
	public override void EnterState()
	{
		time_in_state = 0f;

        random_idle_time = Random.Range(1.0f, 4.0f);
		ai.animator.SetTrigger("idle");
	}
	
	public override void Update()
	{	
		time_in_state += Time.deltaTime;

        // transit to attack if we have a target
        if (ai.current_target != null)
        {
            parent.TransitionTo(StateLabel.Attack);
            return;
        }

        if (time_in_state > random_idle_time)
        {
            Vector3 target = ai.gameObject.transform.position;
            // Integer Random.Range gives heights 18 through 119, while x and z stay at the current
            // position.
            target.y = Random.Range(18, 120);

            ai.voxelMovement.target = target;

            parent.TransitionTo(StateLabel.Patrol);
        }

	}
}
