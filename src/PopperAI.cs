/*
 * Runs a flying enemy tethered to a point, using a state machine. OnEnable starts Idle and the
 * ambient loop, registers the popper with EnemyManager and takes its tether transform, whose
 * position replaces tetherPoint on every living frame. Idle and Patrol move to Attack whenever a
 * target is seen. Otherwise they alternate between short waits and flights to random points around
 * the tether. Attack faces the target, swoops around the tether point and fires every 1–2 s. Die
 * broadcasts OnDie and destroys the parent after 10 s.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopperIdle : State {

	public PopperAI ai;
	float timeInState;
	float randIdleTime = 2f;

    TerrainManager terrain;
    
	public PopperIdle()
    {
		label = StateLabel.Idle;
        // TerrainManager.instance is captured when this state is constructed during
        // PopperAI.Awake.
        terrain = TerrainManager.instance;
	}

	public override void Initialize()
    {
		ai = (PopperAI)parent.monoBehavior;
	}

	public override void EnterState()
    {
		this.timeInState = 0;
        this.randIdleTime = Random.Range(1f, 4f);
        ai.animator.SetTrigger("idle");
        // Marking movement halted on entry stops any flight still in progress while the popper
        // idles.
        ai.voxelMovement.halted = true;
    }

	public override void Update()
    {
        timeInState += Time.deltaTime;

		if(ai.currentTarget != null)
        {
            parent.TransitionTo(StateLabel.Attack);
        } 
        else if(timeInState > randIdleTime) 
        {
			// The flight point is drawn by AIUtils around tetherPoint, using 30 and 50 as its
			// range arguments.
			Vector3 randPatrolPoint = AIUtils.GetRandFlightPatrolPoint(terrain, ai.tetherPoint, 30f, 50f);
			ai.voxelMovement.target = randPatrolPoint;
			parent.TransitionTo (StateLabel.Patrol);
        } 
	}
}

public class PopperAttack : State {

	public PopperAI ai;
    float randomeSwoopTime;
    float timeSinceSwooped;
    float timeSinceAttack;
    Vector3 lastTargetLocation;

	public PopperAttack()
    {
		label = StateLabel.Attack;
	}

	public override void Initialize()
    {
		ai = (PopperAI)parent.monoBehavior;
	}

	public override void EnterState()
    {
        this.randomeSwoopTime = Random.Range(.5f, 3f);
        timeSinceAttack = 0;
        // Entry reads currentTarget without a check. Idle and Patrol transition here only when a
        // target is present.
        lastTargetLocation = ai.currentTarget.target.targetTransform.position;
        ai.voxelMovement.orientToPath = false;
    }

	public override void ExitState()
    {
        ai.voxelMovement.orientToPath = true;
	}

	public override void Update() 
    {
        if(ai.currentTarget == null) 
        {
            timeSinceAttack += Time.deltaTime;
            // If the target stays missing for more than a second, the popper patrols toward the
            // position recorded on entry.
            if(timeSinceAttack > 1)
            {
                ai.voxelMovement.target = lastTargetLocation;
                parent.TransitionTo (StateLabel.Patrol);
            }
        } 
        else 
        {
			Vector3 toTarget = ai.currentTarget.target.targetTransform.position - ai.transform.position;
            toTarget.Normalize();
            toTarget.y = 0;
			ai.voxelMovement.targetFacing = toTarget;

			// timeSinceSwooped is not reset on entry, so time gathered during an earlier attack
			// can trigger a swoop at once.
			if(timeSinceSwooped > randomeSwoopTime) 
            {
                randomeSwoopTime = Random.Range(1f, 3f);
				timeSinceSwooped = 0f;
				Vector3 randomVector = Random.insideUnitSphere * Random.Range (20f, 30f);
                // y is replaced by a value from 2 to 10, so swoop points always lie above the
                // tether point. The horizontal offset reaches at most about 30 units.
                randomVector.y = Random.Range(2f, 10f);
                ai.voxelMovement.target = ai.tetherPoint + randomVector;
			}
			timeSinceSwooped += Time.deltaTime;

            // This is called only while a target is present, because ShootAtTarget reads
            // currentTarget without a check.
            ai.ShootAtTarget();
            MusicManager.instance.PlayerIsInDanger();
        }
	}
}

public class PopperPatrol : State {

	public PopperAI ai;
	float timeInState;

	public PopperPatrol()
    {
		label = StateLabel.Patrol;
	}

	public override void Initialize()
    {
		ai = (PopperAI)parent.monoBehavior;
	}

	public override void EnterState()
    {
		timeInState = 0;
	}

	public override void Update()
    {
        timeInState += Time.deltaTime;

		if(ai.currentTarget != null) 
        {
			parent.TransitionTo (StateLabel.Attack);
        } 
        else if(timeInState > 2f && ai.voxelMovement.halted) 
        {
			parent.TransitionTo(StateLabel.Idle);
        }
	}
}

public class PopperDie : State {

	public PopperAI ai;
	float time;

	public PopperDie()
    {
		label = StateLabel.Die;
	}

	public override void Initialize()
    {
		ai = (PopperAI)parent.monoBehavior;
	}

	public override void EnterState ()
    {
        ai.transform.parent.BroadcastMessage("OnDie");
		time = 0f;
	}

	public override void Update()
    {
		time += Time.deltaTime;
        if(time > 10f) 
        {
            GameObject.Destroy(ai.transform.parent.gameObject);
        }
	}
}

public class PopperAI : MonoBehaviour {

	#region State
    [HideInInspector]
	public StateMachine stateMachine;
	#endregion

    #region Components
    [Header("Components")]
    public Transform tetherTransform;
    public Vector3 tetherPoint;

    public Animator animator;
    [HideInInspector]
    public VoxelMovement voxelMovement;
    [HideInInspector]
    public AIVision vision;
    [HideInInspector]
    public Rigidbody body;

    Damageable damageable;
    [HideInInspector]
    public PotentialTarget currentTarget;
    #endregion

    #region PublicVars
    [Header("Attack")]
    public AIProjectileLauncher launcher;
    private float timeTillShot = 0f;

    [Header("Visuals / Effects")]
    public GameObject explosion;
    public GameObject mesh;

    [Header("Audio")]
    AudioSource source;
    public AudioClip attackClip;
    public AudioClip dieClip;
    public AudioClip aggroClip;
    public AudioClip ambientLoop;
    AudioSource loopSource;

    float attackVolume = 1f;
    float dieVolume = 1f;
    float aggroVolume = 1f;
    float ambientVolume = 1f;
    #endregion

    void Awake() 
    {
        source = SoundUtils.AddAudioSource(gameObject, true);
        loopSource = SoundUtils.AddAudioSource(gameObject, true);
        loopSource.loop = true;
        // Beyond 20 units from the popper, the ambient loop's attenuation distance is capped.
        loopSource.maxDistance = 20;
        loopSource.clip = ambientLoop;
        loopSource.volume = ambientVolume;

        voxelMovement = GetComponent<VoxelMovement>();
		vision = GetComponent<AIVision>();
		damageable = GetComponent<Damageable>();
        body = GetComponent<Rigidbody>();

		stateMachine = new StateMachine(this);
		stateMachine.AddState(new PopperIdle());
        stateMachine.AddState(new PopperPatrol());
        stateMachine.AddState(new PopperAttack());
        stateMachine.AddState(new PopperDie());
    }

    void OnEnable() 
    {
		stateMachine.TransitionTo (StateLabel.Idle);
        loopSource.Play();
        // The EnemyManager registration here is undone by the Remove call in OnDie.
        if(EnemyManager.instance != null)
        {
            EnemyManager.instance.poppers.Add(this);
            tetherTransform = EnemyManager.instance.popperTetherTransform;
        }
        // This starting tether is used until Update replaces it with tetherTransform's position.
        tetherPoint = transform.position;
    }

    void Update() 
    {
        if(damageable.hitPoints > 0) {
            if(tetherTransform != null) 
            {
                tetherPoint = tetherTransform.position;
            }
            currentTarget = vision.GetClosestActiveTarget();
		} else {
            stateMachine.TransitionTo (StateLabel.Die);
        }

        stateMachine.Update();
    }

    public void PlayAggroSound()
    {
        source.PlayOneShot(aggroClip, aggroVolume);
    }

    public void PlayAttackSound()
    {
        source.PlayOneShot(attackClip, attackVolume);
    }

    public void ShootAtTarget()
    {
        timeTillShot -= Time.deltaTime;
        // The countdown starts at zero, so the first call fires immediately; after that a shot
        // follows every 1–2 s.
        if(timeTillShot <= 0)
        {
            launcher.FireAtTarget(currentTarget.target.targetTransform);
            timeTillShot = Random.Range(1f, 2f);
        }
    }

    void OnDie()
    {
        source.PlayOneShot(dieClip, dieVolume);
        loopSource.Stop();
        voxelMovement.enabled = false;
        mesh.SetActive(false);
        explosion.SetActive(true);
        EnemyManager.instance.poppers.Remove(this);
        ArgonMain.instance.enemiesKilled++;
    }

    /// <summary>
    /// Restores the body, effects and damage state for reuse from the object pool. The Rigidbody is
    /// made kinematic with gravity off.
    /// </summary>
    public void ResetPoolState() {
        voxelMovement.enabled = true;
        mesh.SetActive(true);
        body.isKinematic = true;
        body.useGravity = false;
        explosion.SetActive(false);
        damageable.ResetPoolState();
    }
}
