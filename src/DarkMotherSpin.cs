/*
 * Rotates the cog from its current spin to targetSpin over 1.5 seconds with SmoothStep easing,
 * then returns to Idle.
 */
using UnityEngine;

public class DarkMotherSpin : State
{
	public DarkMotherAI ai;
	
	float timeInState;
	float timeToSpin;
	
	float startSpin;
	
	public DarkMotherSpin()
	{
		label = StateLabel.Spin;
		timeToSpin=1.5f;
	}
	
    public override void Initialize()
	{
		ai = parent.monoBehavior as DarkMotherAI;
	}
	
	public override void EnterState()
	{
		timeInState=0;
		startSpin = ai.currentSpin;
		// currentSpin is set to the goal at entry, so Idle sees no spin difference once this state
		// ends.
		ai.currentSpin = ai.targetSpin;
		ai.animator.ResetTrigger("trigger_walk");
		ai.animator.SetTrigger("trigger_walk");
		ai.aiAudio.PlayAggroSound();
	}

	public override void ExitState()
	{
		
	}
	
	public override void Update()
	{	
		timeInState += Time.deltaTime;
		
		// spin cog
		float spin = Mathf.SmoothStep (startSpin, ai.targetSpin, timeInState / timeToSpin );
		
		ai.cog.localEulerAngles = new Vector3(0, spin, 0);
		
		// stop spinning
		if(timeInState >= timeToSpin)
		{
			parent.TransitionTo( StateLabel.Idle );
			return;
		}
		else
		{
			// Walk speed follows the eased angle, rising to 4 at 180 degrees.
			ai.animator.SetFloat("walk_speed", Mathf.Abs(spin) / 180.0f * 4.0f);
		}
		
		MusicManager.instance.PlayerIsInDanger();
	}
}
