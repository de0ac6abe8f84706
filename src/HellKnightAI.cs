/*
 * Runs a hell knight enemy through a state machine whose states reach the shared HellKnightAI
 * component through parent.monoBehavior. Each frame HellKnightAI.Update applies pending damage,
 * runs attack selection, refreshes currentTarget from vision and then ticks the state machine;
 * once hit points reach zero it switches to Die instead. Aggro closes on the target and hands off
 * to Attack, which raises doAttack. AttackTarget turns that flag into one timed attack coroutine
 * that sets attackDone, and Attack then returns to Aggro. Die broadcasts OnDie to the parent
 * hierarchy and later destroys the parent object.
 */
using UnityEngine;
using System.Collections;

public class HellKnightAggro : State {

	public HellKnightAI ai;
    Vector3 lastTargetLocation;
    /// <summary>
    /// Seconds since currentTarget was last non-null; it is reset whenever the target is seen, not
    /// on entering the state.
    /// </summary>
    float timeSinceTargetVisible;
    float timeInState;
    float timeTillAttack;

    public HellKnightAggro()
    {
		label = StateLabel.Aggro;
	}

	public override void Initialize()
    {
		ai = (HellKnightAI)parent.monoBehavior;
	}

	public override void EnterState()
    {
        ai.animator.SetFloat ("walk_speed", 2f);
        ai.voxelMovement.movementSpeed = HellKnightAI.MOVE_SPEED * 2f;
        ai.voxelMovement.moveToTarget = true;
        // Turning off path orientation lets the targetFacing written in Update steer the body
        // toward the target while it moves.
        ai.voxelMovement.orientToPath = false;
        this.timeInState = 0f;
        // The random 1–2 s delay is compared with timeInState in Update, so an attack starts at
        // the latest this long after entering Aggro.
        this.timeTillAttack = Random.Range(1f, 2f);
        ai.aiAudio.PlayAggroSound();
    }

	public override void ExitState()
    {
        ai.animator.SetFloat ("walk_speed", 1f);
        ai.voxelMovement.orientToPath = true;
    }

	public override void Update()
    {
        timeInState += Time.deltaTime;

        Vector3 animSpeed = Vector3.zero;
        // While halted the blend target stays zero, so the walk blend values ease back toward
        // standing.
        if(!ai.voxelMovement.halted) {
            animSpeed = ai.pathSpring.GetFacingVectorRelativeToForward();
        }
        // MoveTowards moves the blend value by at most 0.3 per frame, so walk_fwd going from 0 to
        // 1 reads 0.3, 0.6, 0.9 and then 1.0 over four frames.
        animSpeed.z = Mathf.MoveTowards(ai.animator.GetFloat("walk_fwd"), animSpeed.z, 0.3f);
        animSpeed.x = Mathf.MoveTowards(ai.animator.GetFloat("walk_left"), animSpeed.x, 0.3f);
        ai.animator.SetFloat("walk_fwd", animSpeed.z);
        ai.animator.SetFloat("walk_left", animSpeed.x);

		if(ai.currentTarget == null) {
            timeSinceTargetVisible += Time.deltaTime;
            // A target lost for more than one second sends the knight to Patrol toward the last
            // position where it was seen.
            if(timeSinceTargetVisible > 1f)
            {
                ai.voxelMovement.target = lastTargetLocation;
                parent.TransitionTo (StateLabel.Patrol);
            }
		} else {
            timeSinceTargetVisible = 0f;
            lastTargetLocation = ai.currentTarget.target.targetTransform.position;
            Vector3 toTarget = lastTargetLocation - ai.transform.position;
            // For example, a target 8 units away triggers Attack at once, while one 30 units away
            // only triggers it after timeTillAttack has passed.
            if(timeInState > timeTillAttack || toTarget.magnitude < 10f) {
                parent.TransitionTo(StateLabel.Attack);
            } else {
                MusicManager.instance.PlayerIsInDanger ();
                // A new destination is issued only once movement has halted, so a path already in
                // progress is not replaced every frame.
                if(ai.voxelMovement.halted) {
                    ai.voxelMovement.target = ai.currentTarget.target.targetTransform.position;
                }
                Vector3 toward = toTarget.normalized;
                // Zeroing y after normalising keeps the facing horizontal, so the knight only
                // turns about its vertical axis.
                toward.y = 0f;
                ai.voxelMovement.targetFacing = toward;
            }
		}
	}
}

public class HellKnightAttack : State {

	public HellKnightAI ai;
    float timeInState;

    public HellKnightAttack()
    {
		label = StateLabel.Attack;
	}

	public override void Initialize()
    {
		ai = (HellKnightAI)parent.monoBehavior;
	}

    /// <summary>
    /// The values captured on entry are overwritten on the first Update, which eases both blend
    /// values toward zero by 0.1 per frame.
    /// </summary>
    float walkZ;
    float walkX;
	public override void EnterState ()
    {
        ai.voxelMovement.moveToTarget = false;

        walkZ = ai.animator.GetFloat("walk_fwd");
        walkX = ai.animator.GetFloat("walk_left");

		// The flag raised here is read by HellKnightAI.AttackTarget. That method runs before the
		// state machine in HellKnightAI.Update, so the attack starts on the following frame.
		ai.doAttack = true;
        ai.attackDone = false;
	}

	public override void ExitState ()
    {
		ai.voxelMovement.moveToTarget = true;
	}

	public override void Update ()
    {
        walkZ = Mathf.MoveTowards(ai.animator.GetFloat("walk_fwd"), 0, .1f);
        walkX = Mathf.MoveTowards(ai.animator.GetFloat("walk_left"), 0, .1f);
        ai.animator.SetFloat("walk_fwd", walkZ);
        ai.animator.SetFloat("walk_left", walkX);

		// Whether the knight turns toward the target depends on doFaceTarget as left by the most
		// recent attack coroutine. The inferno attack clears it, so facing is held during that
		// attack.
		if(ai.currentTarget != null && ai.doFaceTarget) {
            Vector3 toTarget = ai.currentTarget.target.targetTransform.position - ai.transform.position;
			Vector3 toward = toTarget.normalized;
            toward.y = 0f;
			ai.voxelMovement.targetFacing = toward;
		}

        MusicManager.instance.PlayerIsInDanger ();
		// attackDone is set by the attack coroutine after its wait, which brings the state machine
		// back to Aggro.
		if(ai.attackDone) {
            parent.TransitionTo(StateLabel.Aggro);
		}
	}
}

public class HellKnightDie : State {

	public HellKnightAI ai;
	float time;

	public HellKnightDie()
    {
		label = StateLabel.Die;
	}

	public override void Initialize()
    {
		ai = (HellKnightAI)parent.monoBehavior;
	}

	public override void EnterState ()
    {
        // BroadcastMessage calls OnDie on every component under the parent object, including
        // HellKnightAI.OnDie.
        ai.transform.parent.BroadcastMessage("OnDie");
		time = 0;
	}

	public override void Update ()
    {
		time += Time.deltaTime;
        // The parent object is destroyed once more than 10 s have passed since entering Die.
        if(time > 10) {
            GameObject.Destroy(ai.transform.parent.gameObject);
        }
	}
}

public class HellKnightAI : MonoBehaviour {

    /// <summary>
    /// Base movement speed; Aggro moves at twice this value.
    /// </summary>
    public static float MOVE_SPEED = 8f;

	#region State
	StateMachine stateMachine;
	#endregion

	#region Components
	[Header("Other Components")]
    public Animator animator;
    public GameObject deathEffect;
    public GameObject headLight;
    public GameObject handJoint;
    public GameObject headJoint;
    public SkinnedMeshRenderer skinMesh;

    [HideInInspector]
    public PathSpringDirectional pathSpring;
    [HideInInspector]
    public VoxelMovement voxelMovement;
    AIVision vision;
    [HideInInspector]
    public AIAudio aiAudio;   
	Damageable damageable;

    [Header("Attacks Audio")]
    public AudioClip[] aggroClips;
    RandomAudioPlayer aggroPlayer;
    public AudioClip slashClip;
    public AudioClip castInfernoClip;
    public AudioClip castClip;
    public AudioClip dieClip;
    AudioSource slashSource;
    AudioSource headSource;

    float slashVolume = 1f;
    float castInfernoVol = 1f;
    float castVol = 1f;
    float dieVolume = 1f;
    
    /// <summary>
    /// These cooldowns grow every frame from the first Update, whether or not an attack is
    /// requested, and each is zeroed only by its own attack.
    /// </summary>
    float timeSinceSlash;
    float timeSinceCast;
    float timeSinceInferno;

    /// <summary>
    /// doAttack requests an attack, doFaceTarget controls facing in the Attack state, and
    /// attackDone reports that the current attack has finished.
    /// </summary>
    public bool doAttack;
    public bool doFaceTarget;
    public bool attackDone;
    [HideInInspector]
    public PotentialTarget currentTarget;
    #endregion

    void Awake() 
    {
		voxelMovement = GetComponent<VoxelMovement>();
		vision = GetComponent<AIVision>();
		aiAudio = GetComponent<AIAudio>();
		damageable = GetComponent<Damageable>();
        pathSpring = GetComponent<PathSpringDirectional>();

		stateMachine = new StateMachine(this);

		// Every state is registered here before OnEnable moves the machine to Idle.
		stateMachine.AddState(new HellKnightIdle());
        stateMachine.AddState(new HellKnightPatrol());
        stateMachine.AddState(new HellKnightAggro());
        stateMachine.AddState(new HellKnightAttack());
        stateMachine.AddState(new HellKnightDie());

        // The slash sound plays from the hand joint, while the cast, inferno and death sounds play
        // from the head joint.
        slashSource = SoundUtils.AddAudioSource(handJoint, true);
        headSource = SoundUtils.AddAudioSource(headJoint, true);
        aggroPlayer = new RandomAudioPlayer(headJoint, true, aggroClips);
    }

	void OnEnable() 
    {
		stateMachine.TransitionTo (StateLabel.Idle);
	}

    void Update() 
    {
        if(damageable.hitPoints > 0) 
        {
            // AttackTarget runs before currentTarget is refreshed below, so it works with the
            // target found on the previous frame.
            TakeDamage();
            AttackTarget();
            
            currentTarget = vision.GetClosestActiveTarget();

            if(currentTarget != null)
            {
                aggroPlayer.Update();
            }

		} else {
            // While hit points stay at zero, this transition is requested again on every frame.
            stateMachine.TransitionTo(StateLabel.Die);
        }

        stateMachine.Update();
    }

	void TakeDamage() 
    {
		// TakeAllDamage returns the damage applied this frame; only a positive amount plays the
		// hit reaction.
		if(damageable.TakeAllDamage() > 0) {
            animator.SetTrigger("trigger_hit");
		}
	}

    public void AttackTarget()
    {
        timeSinceInferno += Time.deltaTime;
        timeSinceSlash += Time.deltaTime;
        timeSinceCast += Time.deltaTime;
        // Selection is checked in a fixed order: inferno, then slash, then cast. If no case
        // matches, doAttack stays raised and the check repeats next frame.
        if(doAttack && currentTarget != null)
        {
            Vector3 toTarget = currentTarget.target.targetTransform.position - transform.position;
            var distTo = toTarget.magnitude;
            // For example, at a distance of 20 with timeSinceInferno at 25 the inferno is chosen.
            // At a distance of 8 with timeSinceSlash at 3 the slash is chosen. At exactly 11 only
            // the cast can be chosen.
            if(timeSinceInferno > 20 && distTo > 15)
            {
                StartCoroutine(InfernoAttack());
            }
            else if(timeSinceSlash > 2 && distTo < 11)
            {
                StartCoroutine(SlashAttack());
            }
            else if(timeSinceCast > 1.5f && distTo >= 11)
            {
                StartCoroutine(CastAttack());
            }
        }
    }

    IEnumerator InfernoAttack() 
    {
        // Clearing doAttack first ensures that each request from the Attack state starts only one
        // coroutine.
        doAttack = false;
        doFaceTarget = false;
        timeSinceInferno = 0;
        headSource.PlayOneShot(castInfernoClip, castInfernoVol);
        animator.SetTrigger("inferno_attack");
        yield return new WaitForSeconds(2.5f);
        // attackDone is raised after the 2.5 s wait, which ends the Attack state.
        attackDone = true;
	}

    IEnumerator SlashAttack() 
    {
        doAttack = false;
        doFaceTarget = true;
        timeSinceSlash = 0;
        slashSource.PlayOneShot(slashClip, slashVolume);
        animator.SetTrigger("slash_attack");
        yield return new WaitForSeconds(2f);
        attackDone = true;
	}

    IEnumerator CastAttack() 
    {
        doAttack = false;
        doFaceTarget = true;
        timeSinceCast = 0;
        headSource.PlayOneShot(castClip, castVol);
        animator.SetTrigger("cast_attack");
        yield return new WaitForSeconds(2.5f);
        attackDone = true;
	}

    public void OnDie() {
        headSource.PlayOneShot(dieClip, dieVolume);
        headLight.SetActive(false);
        voxelMovement.enabled = false;
		vision.enabled = false;
        // Deactivating the AITarget marks the knight as no longer an active target.
        GetComponent<AITarget>().targetActive = false;
		deathEffect.SetActive(true);
		animator.enabled = false;
        skinMesh.updateWhenOffscreen = true;
        aiAudio.PlayAggroSound();
        aiAudio.PlayDeathSound();
        ArgonMain.instance.enemiesKilled++;
    }
}
