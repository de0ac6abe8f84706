/*
 * Moves the boss's root vertically toward targetHeight with an exponential approach that follows a
 * moving goal. It drives the walk animation from the change in each frame and returns to Idle
 * within 1.5 units.
 */
using UnityEngine;

public class DarkMotherSlide : State
{
	public DarkMotherAI ai;

	/// <summary>
	/// Height and goal from the previous frame, which SmoothApproach needs to follow a goal that
	/// moves.
	/// </summary>
	float lastPos;
	float lastTgt;

	float crawlSpeed = 1.0f;
	
	public DarkMotherSlide()
	{
		label = StateLabel.Slide;
	}
	
    public override void Initialize()
	{
		ai = parent.monoBehavior as DarkMotherAI;
	}
	
	public override void EnterState()
	{
		Vector3 pos = ai.root.position;
		lastPos = pos.y;
		lastTgt = ai.targetHeight;
		ai.animator.ResetTrigger("trigger_walk");
		ai.animator.SetTrigger("trigger_walk");
	}

	public override void ExitState()
	{
		
	}
	
	public override void Update()
	{	
		// move the vertical
		Vector3 pos = ai.root.position;
		
		pos.y = SmoothApproach(lastPos, lastTgt, ai.targetHeight, crawlSpeed);
		
		ai.root.position = pos;
		
		// stop moving vertical
		float deltaY = pos.y - ai.targetHeight;
		
		if(Mathf.Abs(deltaY) < 1.5f)
		{
			parent.TransitionTo( StateLabel.Idle );
			return;
		}
		else
		{
			float speed = pos.y - lastPos;
			
			lastPos = pos.y;
			lastTgt = ai.targetHeight;

			// Flips the sign of the walk speed once the cog has spun to 180.
			float multiply = ai.currentSpin > 1 ? -1 : 1;
			
			ai.animator.SetFloat("walk_speed", speed * multiply * -20);
		}
		
		MusicManager.instance.PlayerIsInDanger();
	}
	
	/// <summary>
	/// A paused frame makes deltaTime zero; the position is then held, since v divides by t.
	/// </summary>
	private float SmoothApproach(float pastPosition, float pastTargetPosition, float targetPosition, float speed)
	{
		float t = Time.deltaTime * speed;
		if (t <= 0f)
			return pastPosition;
	    float v = (targetPosition - pastTargetPosition) / t;
	    float f = pastPosition - pastTargetPosition + v;
	    // With a fixed goal v is 0, and this reduces to goal + (past − goal)·e^−t; going from 50
	    // toward 40 with t = 0.1 gives about 49.05.
	    return targetPosition - v + f * Mathf.Exp(-t);
	}
}
