/*
 * Runs the Horik boss through a state machine whose states share the HorikAI component. Idle
 * raises the box shield, waits 1–4 s and then picks a nearby patrol point inside the shield.
 * Patrol lowers the shield and returns to Idle once movement halts. Aggro faces the target, dodges
 * at intervals and attacks once its delay has passed and it has halted. Attack starts the spell
 * routine and the doom wall, and returns to Aggro after 5.5 s. HorikAI.Update refreshes the target
 * and ticks the machine, switching to Die when hit points reach zero.
 */
using UnityEngine;
using System.Collections;

public class HorikIdle : State {

	public HorikAI ai;
	float timeInState;
    float randIdleTime = 2f;

	public HorikIdle()
    {
		label = StateLabel.Idle;
	}

	public override void Initialize()
    {
		ai = (HorikAI)parent.monoBehavior;
	}

	public override void EnterState()
    {
		this.timeInState = 0;
        // Each visit to Idle draws a new wait of 1–4 s.
        randIdleTime = Random.Range(1f, 4f);
		ai.animator.SetTrigger("idle");
        // The shield is raised in Idle and Aggro, and lowered in Patrol and Attack.
        ai.boxShield.TurnOn();
	}

	public override void ExitState() {}

	public override void Update() 
    {
        timeInState += Time.deltaTime;

        // Set aggro when we hit a target
		if(ai.currentTarget != null) 
        {
            parent.TransitionTo(StateLabel.Aggro);
        } 
        // Or if we are all done idling
        else if(timeInState > randIdleTime) 
        {
            // The offset lies within 25 units. Scaling y by 0.2 flattens it, so (10, 15, -5)
            // becomes (10, 3, -5) before being added to the current position.
            Vector3 randPatrolPoint = Random.insideUnitSphere * 25f;
            randPatrolPoint.y *= .2f;
            randPatrolPoint = ai.transform.position + randPatrolPoint;
            // The chosen point is clamped by ShieldManager so that patrols stay within the shield.
            ai.voxelMovement.target = ShieldManager.instance.ClampToWithinShield(randPatrolPoint);
			parent.TransitionTo (StateLabel.Patrol);
        } 
	}
}

public class HorikPatrol : State {

	public HorikAI ai;
	float time_in_state;

	public HorikPatrol()
    {
		label = StateLabel.Patrol;
	}

	public override void Initialize()
    {
		ai = (HorikAI)parent.monoBehavior;
	}

	public override void EnterState() {
        time_in_state = 0f;
        ai.animator.SetTrigger("idle");
        ai.boxShield.TurnOff();
    }

    public override void ExitState() { }

	public override void Update() {
        time_in_state += Time.deltaTime;

        // Set aggro if we find a target
		if(ai.currentTarget != null)
        {
			parent.TransitionTo(StateLabel.Aggro);
        }
        // Or if we are done patroling
        else if(time_in_state > 2f && ai.voxelMovement.halted) 
        {
			parent.TransitionTo(StateLabel.Idle);
        }
	}
}

public class HorikAggro : State {

    public HorikAI ai;
    Vector3 lastTargetLocation;
    /// <summary>
    /// Grows only while the state is waiting to attack, and is not reset on entry.
    /// </summary>
    float timeSinceDodge;
    float randomDodgeTime;
    float timeSinceTargetVisible;

	// Variables to handle delay between aggro and attack
    float timeInState;
    float timeTillAttack;

	public HorikAggro()
    {
		label = StateLabel.Aggro;
	}

	public override void Initialize()
    {
		ai = (HorikAI)parent.monoBehavior;
	}

	public override void EnterState()
    {
        ai.voxelMovement.orientToPath = false;

		this.timeInState = 0;
		this.timeTillAttack = Random.Range(.5f, 2f);
        // The first dodge waits 0.5–3 s, and later dodges wait 0.5–2 s.
        this.randomDodgeTime = Random.Range(.5f, 3f);
        ai.animator.SetTrigger("idle");
        ai.aiAudio.PlayAggroSound();
        ai.boxShield.TurnOn();
    }

	public override void ExitState()
    {
        ai.voxelMovement.orientToPath = true;
        ai.smoothLookAt.lookAt = false;
    }

	public override void Update() 
    {
		// Track how long we have been in this state
		timeInState += Time.deltaTime;

        // If the target has gotten away, go back to patrolling
        if(ai.currentTarget == null)
        {
            timeSinceTargetVisible += Time.deltaTime;
            if(timeSinceTargetVisible > 1f)
            {
                // Head to where our target went
                ai.voxelMovement.target = lastTargetLocation;
                // Switch to patrol state to go check out the place our target 
                // went and look for it there
                parent.TransitionTo(StateLabel.Patrol);
            }
		} else {
            timeSinceTargetVisible = 0f;
            // If we have been in this state for a while, go attack
            if (timeInState > timeTillAttack && ai.voxelMovement.halted) 
            {
			    parent.TransitionTo (StateLabel.Attack);
		    } 
            else 
            {
                MusicManager.instance.PlayerIsInDanger ();
                // Otherwise, we wait to attack. But also, dodge.
                // Always face the player
                lastTargetLocation = ai.currentTarget.target.targetTransform.position;
                Vector3 toTarget = lastTargetLocation - ai.transform.position;
                toTarget.Normalize();
                // y is zeroed after normalising, so when the target is above or below, this vector
                // is shorter than one.
                toTarget.y = 0;
                ai.voxelMovement.targetFacing = toTarget;
                ai.smoothLookAt.target = ai.currentTarget.target.targetTransform;
                ai.smoothLookAt.lookAt = true;
                if(timeSinceDodge > randomDodgeTime && ai.voxelMovement.halted) 
                {
                    randomDodgeTime = Random.Range(.5f, 2f);
                    timeSinceDodge = 0f;
                    // The dodge point lies beyond the target, along the line from Horik through
                    // it. With Horik at the origin and the target at (10, 0, 0), it is (30, 4, 0)
                    // before clamping.
                    Vector3 dodgePoint = lastTargetLocation + toTarget * 20f;
                    dodgePoint.y += 4f;
                    ai.voxelMovement.target = ShieldManager.instance.ClampToWithinShield(dodgePoint);
                }
                timeSinceDodge += Time.deltaTime;
            }
		}
	}
}

public class HorikAttack : State {

	public HorikAI ai;
	float timeInState;

    TerrainManager terrain;

	public HorikAttack()
    {
		label = StateLabel.Attack;
	}

	public override void Initialize()
    {
		ai = (HorikAI)parent.monoBehavior;
	}

	public override void EnterState()
    {
        // Movement toward the target is paused for the whole attack and restored in ExitState.
        ai.voxelMovement.moveToTarget = false;
		this.timeInState = 0;
        // AttackRoutine casts its spells 3 s later, which is within the 5.5 s the state lasts.
        ai.Attack();
        ai.doomWall.StartFromTopOfShield();
        ai.boxShield.TurnOff();

    }

	public override void ExitState()
    {
		ai.voxelMovement.moveToTarget = true;
        ai.smoothLookAt.lookAt = false;
    }

	public override void Update() 
    {
		timeInState += Time.deltaTime;
		// After 5.5 s in this state, control returns to Aggro, which draws a new attack delay.
		if(timeInState > 5.5f) 
        {
			parent.TransitionTo(StateLabel.Aggro);
		} 
        else 
        {
			if(ai.currentTarget != null)
            {
                MusicManager.instance.PlayerIsInDanger ();
				Vector3 targetPosition = ai.currentTarget.target.targetTransform.position;
				Vector3 toTarget = targetPosition - ai.transform.position;
                toTarget.Normalize();
				toTarget.y = 0;
				ai.voxelMovement.targetFacing = toTarget;
                ai.smoothLookAt.target = ai.currentTarget.target.targetTransform;
                ai.smoothLookAt.lookAt = true;
            }
		}
	}
}

public class HorikDie : State {

	public HorikAI ai;
	float time;

	public HorikDie()
    {
		label = StateLabel.Die;
	}

	public override void Initialize()
    {
		ai = (HorikAI)parent.monoBehavior;
	}

	public override void EnterState ()
    {
        ai.transform.parent.BroadcastMessage("OnDie");
		time = 0;
	}

	public override void Update ()
    {
		time += Time.deltaTime;
        // Horik's parent object is destroyed once more than 20 s have passed since entering Die.
        if(time > 20) {
            GameObject.Destroy(ai.transform.parent.gameObject);
        }
	}
}

public class HorikAI : MonoBehaviour {

    [Header("Doom Wall")]
    public DoomWall doomWall;

    [Header("Other Components")]
    public Animator animator;
    public GameObject headLight;
    public SkinnedMeshRenderer skinMesh;
    public GameObject deathEffect;
    public BlockAOE blockSpell;
    public SmoothLookAt smoothLookAt;
    public EnemyBoxShield boxShield;
    [HideInInspector]
    public VoxelMovement voxelMovement;
    AIVision vision;
    [HideInInspector]
    public AIAudio aiAudio;
    Damageable damageable;
    SprayLoot sprayLoot;
    AISpellLauncher spellLauncher;

    TerrainManager terrain;

	#region State
	StateMachine stateMachine;
	#endregion

	#region Misc Vars
    [HideInInspector]
	public Vector3 homePosition;
    [HideInInspector]
	public PotentialTarget currentTarget;
    float timeTillSpawnBats;
	#endregion

    void Awake()
    {
        damageable = GetComponent<Damageable>();
        voxelMovement = GetComponent<VoxelMovement>();
        vision = GetComponent<AIVision>();
        aiAudio = GetComponent<AIAudio>();
        sprayLoot = GetComponent<SprayLoot>();
        spellLauncher = GetComponent<AISpellLauncher>();

        stateMachine = new StateMachine(this);
        stateMachine.AddState(new HorikIdle());
        stateMachine.AddState(new HorikPatrol());
        stateMachine.AddState(new HorikAggro());
        stateMachine.AddState(new HorikAttack());
        stateMachine.AddState(new HorikDie());

        // TerrainManager.instance is read once in Awake, and SummonFireRain uses that stored
        // value.
        terrain = TerrainManager.instance;
    }

    void Start() 
    {
        homePosition = transform.position;
        // Marking the drop to ignore probability registers the charred switch with SprayLoot as a
        // drop that is not subject to a chance roll.
        LootDrop lootCharredSwitch = new LootDrop(PooledType.CHARRED_SWITCH, 1, 100);
        lootCharredSwitch.ignoreProbability = true;
        sprayLoot.AddLoot(lootCharredSwitch);
    }

    void Update() 
    {
        timeTillSpawnBats -= Time.deltaTime;

        // While alive, currentTarget is refreshed before the state machine runs, so states see
        // this frame's target.
        if(damageable.hitPoints > 0) 
        {
            TakeDamage();

            currentTarget = vision.GetClosestActiveTarget();

		} else {
            stateMachine.TransitionTo(StateLabel.Die);
        }

        stateMachine.Update();
    }

	void TakeDamage() {
		if(damageable.TakeAllDamage() > 0) {
            animator.SetTrigger ("hit");
		}
	}

    public void Attack()
    {
        StartCoroutine(AttackRoutine());
    }

    IEnumerator AttackRoutine()
    {
        animator.SetTrigger ("attack");
        yield return new WaitForSeconds(3f);
        // The target can be lost, or Horik killed, during the 3 s wind-up. Both spells read
        // currentTarget, so they are skipped in that case.
        if(currentTarget == null || damageable.hitPoints <= 0) yield break;
        timeTillSpawnBats = Random.Range(4f, 5f);
        ShootSeekingFireball();
        SummonFireRain();
    }

    public void ShootSeekingFireball()
    {
        spellLauncher.FireAtTarget(currentTarget.target.targetTransform);
    }

    public void SummonFireRain()
    {
        Vector3 position = currentTarget.target.targetTransform.position;
        float groundHeight = terrain.GetGroundHeight(position);
        // Fire rain needs ground higher than 7.5 and a target within 3 units of it vertically.
        // With ground at 10, a target at y 12 is hit, while one at y 14 is not.
        if(groundHeight > 7.5f && Mathf.Abs(position.y - groundHeight) <= 3) 
        {
            blockSpell.Fire(currentTarget.target.targetTransform.position);
            aiAudio.PlayAttackSound();
        }
    }

	public void OnDie() {
        // The doom wall started by the Attack state is stopped here.
        doomWall.StopAttack();
        headLight.SetActive(false);
        voxelMovement.enabled = false;
        vision.enabled = false;
        GetComponent<AITarget>().targetActive = false;
        deathEffect.SetActive(true);
        animator.enabled = false;
        skinMesh.updateWhenOffscreen = true;
        // Shadow casting is switched off on the body left behind after death.
        skinMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        aiAudio.PlayDeathSound();
        QuestManager.instance.CompleteQuest(Quest.KILL_HORIK);
        ArgonMain.instance.enemiesKilled++;
	}
}
