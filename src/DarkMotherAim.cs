/*
 * State that turns the boss toward its aim while the yaw error stays above 0.1, which is 4.5
 * degrees. Each frame it eases the root rotation toward targetAim and feeds the side-step
 * animation speed.
 */
using UnityEngine;

public class DarkMotherAim : State
{
	public DarkMotherAI ai;
	
	public DarkMotherAim()
	{
		label = StateLabel.Aim;
	}
	
    public override void Initialize()
	{
		ai = parent.monoBehavior as DarkMotherAI;
	}
	
	public override void EnterState()
	{
		ai.animator.SetTrigger("trigger_lateralwalk");
	}

	public override void ExitState()
	{
		
	}
	
	public override void Update()
	{	
		if(Mathf.Abs(ai.aimAmount) < 0.1f)
		{
			parent.TransitionTo( StateLabel.Idle );
			return;
		}
		
		MusicManager.instance.PlayerIsInDanger();
		
		// lerp rotation
		ai.root.rotation = Quaternion.Lerp(ai.root.rotation, ai.targetAim, Time.deltaTime);
		
		ai.animator.SetFloat("lateral_speed", ai.aimAmount * -1.8f);
	}
}
