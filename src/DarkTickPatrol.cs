/*
 * Patrol state that plays the scuttle loop while the tick moves and stops it on exit. It goes to
 * Attack when a target appears, or back to Idle once movement has halted after at least 2 seconds.
 */
using UnityEngine;

public class DarkTickPatrol : State
{
	public DarkTickAI ai;
	private float time_in_state;
	
	public DarkTickPatrol()
	{
		label = StateLabel.Patrol;
	}
	
    public override void Initialize()
	{
		ai = parent.monoBehavior as DarkTickAI;
	}
	
	public override void EnterState()
	{
		time_in_state = 0f;

        ai.animator.SetTrigger("walking");

        ai.scuttleSource.Play();
	}

	public override void ExitState()
	{
		ai.scuttleSource.Stop();
	}
	
	public override void Update()
	{	
		time_in_state += Time.deltaTime;

        // transit to attack if we have a target
        if(ai.current_target != null)
        {
			parent.TransitionTo( StateLabel.Attack );
			return;
        }
        
        // transit back to idle after a bit
        if(time_in_state > 2 && ai.voxelMovement.halted == true )
        {
			parent.TransitionTo( StateLabel.Idle );
			return;
        }
		
	}
}
