/*
 * A floating skull enemy with four states on one StateMachine owned by WildSkullAI and built in
 * Start. Idle and Patrol wander around a home point with a 20-unit vision radius. Attack widens
 * vision to 40, triggers attack animations and keeps repositioning near the target. Charge,
 * entered when a skull with a target has 10 hit points or fewer, flies at the target and
 * self-destructs on contact. Death, from zero hit points or from the charge, runs the Die
 * coroutine rather than a state, and the machine stops updating after it. WildSkullCallbacks
 * launches pooled fireballs at the current target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using radium;
using UnityEngine;
public class WildSkullIdle : State
{
	public WildSkullAI ai;

	private float timeInState;

	private float randIdleTime = 2f;

	public WildSkullIdle()
	{
		label = StateLabel.Idle;
	}

	public override void Initialize()
	{
		ai = (WildSkullAI)parent.monoBehavior;
	}

	public override void EnterState()
	{
		timeInState = 0f;
		ai.loopFader.play = true;
		ai.LookAtTarget(lookAt: false);
		ai.animator.SetBool("attacking", value: false);
		ai.vision.visionRadius = WildSkullAI.IDLE_VISION_RANGE;
	}

	public override void Update()
	{
		if (ai.currentTarget != null)
		{
			parent.TransitionTo(StateLabel.Attack);
			return;
		}
		timeInState += Time.deltaTime;
		// randIdleTime is never drawn again, so every idle lasts just over 2 seconds.
		if (timeInState > randIdleTime)
		{
			// Picks a point inside a sphere whose radius is drawn between 3 and 10 units, centered
			// on homePosition.
			Vector3 vector = UnityEngine.Random.insideUnitSphere * UnityEngine.Random.Range(3f, 10f);
			ai.voxelMovement.target = ai.homePosition + vector;
			parent.TransitionTo(StateLabel.Patrol);
		}
	}
}
public class WildSkullPatrol : State
{
	public WildSkullAI ai;

	private float timeInState;

	public WildSkullPatrol()
	{
		label = StateLabel.Patrol;
	}

	public override void Initialize()
	{
		ai = (WildSkullAI)parent.monoBehavior;
		// Initialize also sets the idle vision radius, before any state has been entered.
		ai.vision.visionRadius = WildSkullAI.IDLE_VISION_RANGE;
	}

	public override void EnterState()
	{
		timeInState = 0f;
		ai.LookAtTarget(lookAt: false);
		ai.animator.SetBool("attacking", value: false);
	}

	public override void Update()
	{
		timeInState += Time.deltaTime;
		if (ai.currentTarget != null)
		{
			parent.TransitionTo(StateLabel.Attack);
		}
		else if (timeInState > 2f && ai.voxelMovement.halted)
		{
			parent.TransitionTo(StateLabel.Idle);
		}
	}
}
public class WildSkullAttack : State
{
	public WildSkullAI ai;

	private float timeInState;

	private float timeSinceAttack;

	private float randomAttackTime;

	private float timeSinceSwooped;

	private float randomSwoopTime;

	public WildSkullAttack()
	{
		label = StateLabel.Attack;
	}

	public override void Initialize()
	{
		ai = (WildSkullAI)parent.monoBehavior;
	}

	public override void EnterState()
	{
		timeInState = 0f;
		ai.LookAtTarget(lookAt: true);
		ai.animator.SetBool("attacking", value: true);
		ai.vision.visionRadius = WildSkullAI.ATTACK_VISION_RANGE;
	}

	public override void Update()
	{
		timeInState += Time.deltaTime;
		// This check comes before the lost-target test, so a weakened skull that has a target
		// charges instead of trading shots.
		if (ai.currentTarget != null && ai.damageable.hitPoints <= 10f)
		{
			parent.TransitionTo(StateLabel.Charge);
			return;
		}
		if (ai.currentTarget == null)
		{
			parent.TransitionTo(StateLabel.Idle);
			return;
		}
		timeSinceAttack += Time.deltaTime;
		// Both timers start at zero and are not reset in EnterState, so the first Update in Attack
		// triggers an attack and a swoop at once; on later entries the timers keep their old
		// values.
		if (timeSinceAttack > randomAttackTime)
		{
			timeSinceAttack = 0f;
			randomAttackTime = UnityEngine.Random.Range(2f, 5f);
			ai.animator.SetTrigger("attack");
		}
		MusicManager.instance.PlayerIsInDanger();
		timeSinceSwooped += Time.deltaTime;
		if (timeSinceSwooped > randomSwoopTime)
		{
			randomSwoopTime = UnityEngine.Random.Range(4f, 5f);
			timeSinceSwooped = 0f;
			Vector3 vector = UnityEngine.Random.insideUnitSphere * UnityEngine.Random.Range(15f, 20f);
			// The offset's height is replaced with 2 to 5 units, so the skull always repositions
			// above the target.
			vector.y = UnityEngine.Random.Range(2f, 5f);
			ai.voxelMovement.target = ai.currentTarget.target.targetTransform.position + vector;
		}
	}
}
public class WildSkullCharge : State
{
	public WildSkullAI ai;

	public bool died;

	public WildSkullCharge()
	{
		label = StateLabel.Charge;
	}

	public override void Initialize()
	{
		ai = (WildSkullAI)parent.monoBehavior;
	}

	public override void EnterState()
	{
		ai.animator.SetBool("attacking", value: true);
		ai.LookAtTarget(lookAt: true);
		ai.PlayAggro();
		ai.vision.visionRadius = WildSkullAI.ATTACK_VISION_RANGE;
	}

	public override void ExitState()
	{
	}

	public override void Update()
	{
		// Once the charge has called DoDie, this state does nothing more.
		if (died)
		{
			return;
		}
		if (ai.currentTarget == null)
		{
			parent.TransitionTo(StateLabel.Idle);
			return;
		}
		Vector3 position = ai.currentTarget.target.targetTransform.position;
		// Within 2 units of the target the skull dies on purpose; otherwise it keeps steering
		// straight at the target.
		if ((ai.transform.position - position).magnitude < 2f)
		{
			died = true;
			ai.DoDie();
		}
		else
		{
			ai.voxelMovement.target = position;
			MusicManager.instance.PlayerIsInDanger();
		}
	}
}
public class WildSkullAI : MonoBehaviour
{
	public static float ATTACK_VISION_RANGE = 40f;

	public static float IDLE_VISION_RANGE = 20f;

	public SmoothLookAt headLookAt;

	public Animator animator;

	public GameObject deathEffect;

	public GameObject mesh;

	public GameObject hideExtras;

	[Header("Audio")]
	public AudioClip dieClip;

	public AudioClip aggroClip;

	private AudioSource source;

	public AudioClip ambientLoopClip;

	[HideInInspector]
	public AudioLoopFader loopFader;

	public Vector3 homePosition;

	[HideInInspector]
	public VoxelMovement voxelMovement;

	[HideInInspector]
	public Damageable damageable;

	[HideInInspector]
	public AIVision vision;

	[HideInInspector]
	public PotentialTarget currentTarget;

	private bool died;

	private StateMachine stateMachine;

	private float dieVol = 1f;

	private float aggroVol = 1f;

	private void Start()
	{
		damageable = GetComponent<Damageable>();
		vision = GetComponent<AIVision>();
		source = SoundUtils.AddAudioSource(base.gameObject, true);
		loopFader = SoundUtils.AddLoopFader(base.gameObject, ambientLoopClip, spatial: true, 1f, 3f);
		loopFader.maxVolume = 1f;
		loopFader.loopingSource.maxDistance = 30f;
		voxelMovement = GetComponent<VoxelMovement>();
		homePosition = base.transform.position;
		// The wander center sits 8 units below the spawn point.
		homePosition.y -= 8f;
		stateMachine = new StateMachine(this);
		stateMachine.AddState(new WildSkullIdle());
		stateMachine.AddState(new WildSkullPatrol());
		stateMachine.AddState(new WildSkullAttack());
		stateMachine.AddState(new WildSkullCharge());
	}

	private void Update()
	{
		// DoDie is guarded by died, so death runs once whether it comes from damage here or from
		// Charge.
		if (!died && damageable.hitPoints <= 0f)
		{
			DoDie();
		}
		if (!died)
		{
			currentTarget = vision.GetClosestActiveTarget();
			stateMachine.Update();
		}
	}

	public void DoDie()
	{
		if (!died)
		{
			StartCoroutine(Die());
		}
	}

	private IEnumerator Die()
	{
		died = true;
		animator.SetTrigger("die");
		deathEffect.transform.position = base.transform.position + Vector3.up;
		deathEffect.SetActive(value: true);
		mesh.SetActive(value: false);
		hideExtras.SetActive(value: false);
		loopFader.play = false;
		source.PlayOneShot(dieClip, dieVol);
		voxelMovement.moveToTarget = false;
		// Loot sprays only when death comes with hit points left, as in the charge; a skull killed
		// by damage drops none.
		if (damageable.hitPoints > 0f)
		{
			GetComponent<SprayLoot>().TriggerLoot();
		}
		// The effect and sound get six seconds before the parent hierarchy is destroyed.
		yield return new WaitForSeconds(6f);
		UnityEngine.Object.Destroy(base.gameObject.transform.parent.gameObject);
	}

	public void PlayAggro()
	{
		source.PlayOneShot(aggroClip, aggroVol);
	}

	public void LookAtTarget(bool lookAt)
	{
		// Needs a current target when lookAt is true; the states pass true only after they have
		// seen one.
		if (lookAt)
		{
			headLookAt.target = currentTarget.target.targetTransform;
		}
		headLookAt.lookAt = lookAt;
		// Head tracking and path orientation exclude each other: while it looks at the target, the
		// body stops turning to face its path.
		voxelMovement.orientToPath = !lookAt;
	}
}
public class WildSkullCallbacks : MonoBehaviour
{
	public WildSkullAI wildSkull;

	public Transform castPoint;

	public void CastAttack()
	{
		if (!(wildSkull.currentTarget == null))
		{
			float maxSpread = 0.05f;
			GameObject objectFromPool = ObjectPool.instance.GetObjectFromPool(PooledType.LITTLE_FIREBALL);
			// Each axis of the spread is drawn from -0.05 to 0.05.
			Vector3 spread = new Vector3(UnityEngine.Random.Range(0f - maxSpread, maxSpread), UnityEngine.Random.Range(0f - maxSpread, maxSpread), UnityEngine.Random.Range(0f - maxSpread, maxSpread));
			IProjectile[] components = objectFromPool.GetComponents<IProjectile>();
			// Every IProjectile component on the pooled object is fired toward the target with an
			// automatic trajectory.
			foreach (IProjectile iProjectile in components)
			{
				iProjectile.Fire(castPoint.position, wildSkull.currentTarget.target.transform.position, wildSkull.currentTarget.target.transform, spread, autoTrajectory: true);
			}
		}
	}
}
