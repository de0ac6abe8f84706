/*
 * Resting state that checks spin, facing and height in that order and hands off to the first one
 * that is off its goal. Otherwise it counts down a 2 to 5 second wait before picking a random
 * movement.
 */
using UnityEngine;

public class DarkMotherIdle : State
{
	public DarkMotherAI ai;
	private float time_in_state;
	private float timeTillRandMovement;
	
	public DarkMotherIdle()
	{
		label = StateLabel.Idle;
	}
	
    public override void Initialize()
	{
		ai = parent.monoBehavior as DarkMotherAI;
	}
	
	public override void EnterState()
	{
		time_in_state = 0f;
		ai.animator.SetTrigger("trigger_idle");
		timeTillRandMovement = Random.Range(2.0f, 5.0f);
	}

	public override void ExitState()
	{
		
	}
	
	public override void Update()
	{	
		time_in_state += Time.deltaTime;

		if(Mathf.Abs(ai.targetSpin - ai.currentSpin) > 0.1f)
		{
			parent.TransitionTo( StateLabel.Spin );
			return;
		}
		
		if(Mathf.Abs(ai.aimAmount) > 0.2f)
		{
			parent.TransitionTo( StateLabel.Aim );
			return;
		}

		// Sliding starts past a 5 unit gap, while Slide stops within 1.5, so small height changes
		// do not restart it.
		if(Mathf.Abs(ai.root.position.y - ai.targetHeight) > 5)
		{
			parent.TransitionTo( StateLabel.Slide );
			return;
		}

		timeTillRandMovement -= Time.deltaTime;

		if(timeTillRandMovement < 0)
			ai.AddRandomMovement();
	}
}
