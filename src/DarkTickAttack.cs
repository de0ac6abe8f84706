/*
 * Attack state that throws the tick at its target as a physics projectile. It ends in Die after 3
 * seconds, or once the tick is within 2 units of where the target was.
 */
using UnityEngine;

public class DarkTickAttack : State
{
	public DarkTickAI ai;
	private float time_in_state = 0;

    private Vector3 target;

	public DarkTickAttack()
	{
		label = StateLabel.Attack;
	}
	
    public override void Initialize()
	{
		ai = parent.monoBehavior as DarkTickAI;
	}
	
	public override void EnterState()
	{
		time_in_state = 0;
        ai.voxelMovement.enabled = false;

		ai.animator.SetTrigger("attacking");
		
		ai.GetComponent<PathSpring>().enabled = false;
		ai.GetComponent<TerrainCollisionGenerator>().enabled = true;
		ai.body.isKinematic = false;
		ai.body.useGravity = true;
		ai.source.PlayOneShot(ai.attack, ai.attackVolume);

        Vector3 p = ai.gameObject.transform.position;

        // The target position is read once, and entry relies on current_target being set, which
        // Idle and Patrol check before switching here.
        target = ai.current_target.target.targetTransform.position;

        // Flight time assumes about 10 units per second: a target 30 units away gets a 3 second
        // arc.
        float time = (target - p).magnitude / 10f;

        Vector3 vel = TrajectoryCalculator.CalcLaunchVelocity(p, target, time);

        // VelocityChange applies the velocity at once, ignoring mass.
        ai.body.AddForce(vel, ForceMode.VelocityChange);
		
		MusicManager.instance.PlayerIsInDanger();
	}
	
	public override void ExitState()
	{
		
	}
	
	public override void Update()
	{	
		time_in_state += Time.deltaTime;
        if (time_in_state > 3 || (ai.gameObject.transform.position - target).magnitude < 2f)
		{
			parent.TransitionTo( StateLabel.Die );
			return;
        }
	}
}
