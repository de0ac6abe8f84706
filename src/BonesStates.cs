/*
 * Defines the five states of the skeleton enemy. Each state reads its BonesAI from the state
 * machine in Initialize and works through the ai field. Idle waits one to four seconds, then
 * patrols toward a random point up to 25 units away; Idle and Patrol both jump to Aggro as soon as
 * a target exists. Aggro strafes to random nearby points while facing the target, and moves to
 * Attack after a short random delay. Attack stands still for one to three seconds and then returns
 * to Aggro. Die broadcasts OnDie and destroys the parent after ten seconds.
 */
using UnityEngine;

public class BonesIdle : State {
    public BonesAI ai;
    private float time_in_state;
    private float random_idle_time = 2f;

    public BonesIdle()
    {
        label = StateLabel.Idle;
    }

    public override void Initialize ()
	{
		ai = (BonesAI)parent.monoBehavior;
	}

	public override void EnterState ()
	{
        ai.animator.SetBool ("idle", true);
        ai.animator.SetBool("walking", false);
        time_in_state = 0;
        // A new wait between one and four seconds is drawn on each entry, for example 2.7 s.
        random_idle_time = Random.Range(1f, 4f);
        // Clearing firing stops AISpellLauncher's timed shots while idle.
        ai.spellLauncher.firing = false;
	}

	public override void ExitState ()
	{
        ai.animator.SetBool ("idle", false);
	}

	public override void Update ()
	{   
        time_in_state += Time.deltaTime;


        if (ai.current_target != null)
        {
            parent.TransitionTo (StateLabel.Aggro);
            return;
        }
        
        if(time_in_state > random_idle_time)
        {
            // insideUnitSphere scaled by 25 gives a point up to 25 units away in any direction,
            // including up or down.
            Vector3 random_direction = Random.insideUnitSphere * 25;
            ai.voxelMovement.target = ai.gameObject.transform.position + random_direction;
            parent.TransitionTo(StateLabel.Patrol);
            return;
        }    
    }
}
public class BonesPatrol : State
{
    public BonesAI ai;
    private float time_in_state;


    public BonesPatrol()
    {
        label = StateLabel.Patrol;
    }

    public override void Initialize()
    {
        ai = (BonesAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        time_in_state = 0;
        ai.animator.SetBool("walking", true);
        ai.animator.SetFloat("walk_fwd", 1);
        ai.animator.SetFloat("walk_left", 0);
    }

    public override void ExitState()
    {
        ai.animator.SetFloat("walk_fwd", 0);
        ai.animator.SetFloat("walk_left", 0);
    }

    public override void Update()
    {
        time_in_state += Time.deltaTime;
        if (ai.current_target != null)
        {
            parent.TransitionTo(StateLabel.Aggro);
            return;
        }

        if(ai.voxelMovement.halted)
        {
            ai.animator.SetFloat("walk_fwd", 0);
        }
        else
        {
            ai.animator.SetFloat("walk_fwd", 1);
        }

        // Escape timer
        if (time_in_state > 2 && ai.voxelMovement.halted)
        {
            parent.TransitionTo(StateLabel.Idle);
            return;
        }
    }
}

public class BonesAggro : State
{
    public BonesAI ai;
    Vector3 lastTargetLocation;
    float timeSinceDodge = 0;
    float randomDodgeTime = 0;
    float timeSinceTargetVisible;
    private float timeInState;
    float timeTillAttack = 0;

    public BonesAggro()
    {
        label = StateLabel.Aggro;
    }

    public override void Initialize()
    {
        ai = (BonesAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        // ExitState sets this back to true, so it is off only while in Aggro, while targetFacing
        // is set below each frame.
        ai.voxelMovement.orientToPath = false;
        timeInState = 0;
        timeTillAttack = Random.Range(0.5f, 1.5f);
        ai.aiAudio.PlayAggroSound();
        ai.torsoAim.lookAt = true;
        ai.animator.SetBool("walking", true);
    }

    public override void ExitState()
    {
        ai.voxelMovement.orientToPath = true;
        ai.torsoAim.lookAt = false;
    }

    public override void Update()
    {
        timeInState += Time.deltaTime;

        // Do walk animation to move towards/around player.
        if (ai.voxelMovement.halted)
        {
            ai.animator.SetFloat("walk_fwd", 0);
            ai.animator.SetFloat("walk_left", 0);
        }
        else
        {
            // The rotation from the facing direction to the movement tangent, applied to forward,
            // gives the movement direction in the body's own frame: z drives walk_fwd and x drives
            // walk_left. For example, moving at 90 degrees to the facing gives roughly (±1, 0, 0),
            // a pure sidestep.
            Quaternion rot = Quaternion.FromToRotation(ai.voxelMovement.targetFacing, ai.voxelMovement.tangent);
            Vector3 workingVect = rot * Vector3.forward;
            ai.animator.SetFloat("walk_fwd", workingVect.z);
            ai.animator.SetFloat("walk_left", workingVect.x);
        }
       

        if (ai.current_target == null)
        {
            ai.spellLauncher.firing = false;

            // Has the player been invisible for a while?
            timeSinceTargetVisible += Time.deltaTime;
            // After the target has been missing for more than a second, the skeleton patrols to
            // the last place it saw the target. This timer is reset only on frames where a target
            // is present.
            if (timeSinceTargetVisible > 1)
            {
                ai.voxelMovement.target = lastTargetLocation;
                parent.TransitionTo(StateLabel.Patrol);
                return;
            }
            return;
        }

        // We can see the target
        timeSinceTargetVisible = 0f;

		// The attack check comes before the dodge and facing code, so on the frame the delay runs
		// out neither is updated.
		if (timeInState > timeTillAttack) {
			parent.TransitionTo(StateLabel.Attack);
			return;
		}

        MusicManager.instance.PlayerIsInDanger();

        // Randomly switch where we are moving.
        if (timeSinceDodge > randomDodgeTime)
        {
            // The dodge timer fields are not reset in EnterState, so values left from the previous
            // visit to Aggro carry over.
            randomDodgeTime = Random.Range(0.5f, 3f);
            timeSinceDodge = 0;


            Vector3 random_direction = Random.insideUnitSphere * 10.0f;
            // Eliminate most of the y component.
            random_direction.y *= 0.2f;
            ai.voxelMovement.target = ai.gameObject.transform.position + random_direction;
        }
        timeSinceDodge += Time.deltaTime;

        lastTargetLocation = ai.current_target.target.targetTransform.position;

		Vector3 orientationToLook = lastTargetLocation - ai.spellLauncher.origin.transform.position;
        orientationToLook.Normalize();
        // Only the horizontal part of the direction is kept for targetFacing, so the body turns
        // but does not tilt. The torso aim below uses the full position.
        orientationToLook.y = 0;
        ai.voxelMovement.targetFacing = orientationToLook;

        ai.torsoAim.altTarget = lastTargetLocation;
    }
}

public class BonesAttack : State
{
    public BonesAI ai;
    private float timeInState;
	private float attackTime;

    public BonesAttack()
    {
        label = StateLabel.Attack;
    }

    public override void Initialize()
    {
        ai = (BonesAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        ai.animator.SetBool("walking", false);
        ai.animator.SetBool("attack_loop", true);
        // Movement stops so the skeleton stands still for the attack; ExitState turns it back on.
        ai.voxelMovement.moveToTarget = false;

        timeInState = 0;
		attackTime = Random.Range (1.0f, 3.0f);

        ai.torsoAim.lookAt = true;
    }

    public override void ExitState()
    {
        ai.animator.SetBool("attack_loop", false);
        ai.voxelMovement.moveToTarget = true;
        ai.torsoAim.lookAt = false;
    }

    public override void Update()
    {
        timeInState += Time.deltaTime;
		// The timeout is checked before the target, so a lost target still ends the attack after
		// attackTime. Aggro then handles the loss.
		if (timeInState > attackTime) {
			parent.TransitionTo (StateLabel.Aggro);
			return;
		}

        if (ai.current_target == null)
        {
            return;
        }
        MusicManager.instance.PlayerIsInDanger();

		// TriggerProjectile aims with these two fields. They are refreshed every frame, so each
		// shot fired from the animation uses the target's latest position.
		ai.spellLauncher.targetObj = ai.current_target.target.targetTransform;
		ai.spellLauncher.targetPos = ai.spellLauncher.targetObj.position;
		
		Vector3 orientationToLook =  ai.spellLauncher.targetPos - ai.spellLauncher.origin.transform.position;
        orientationToLook.Normalize();
        orientationToLook.y = 0;
        ai.voxelMovement.targetFacing = orientationToLook;
        
        ai.torsoAim.altTarget = ai.spellLauncher.targetPos;
    }
}
public class BonesDie : State
{
    public BonesAI ai;
    private float time;

    public BonesDie()
    {
        label = StateLabel.Die;
    }

    public override void Initialize()
    {
        ai = (BonesAI)parent.monoBehavior;
    }

    public override void EnterState()
    {
        //deactivate ragdoll physics, etc
        ai.transform.parent.BroadcastMessage("OnDie");
        time = 0;
    }

    public override void Update()
    {
        time += Time.deltaTime;
        // Destroying the parent removes the whole character a little over ten seconds after death.
        if(time > 10)
        {
            Object.Destroy(ai.transform.parent.gameObject);
        }
    }
}
