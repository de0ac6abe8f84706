/*
 * A flying warden enemy built from four states that share one StateMachine owned by WardenAI; each
 * state casts that owner back in Initialize. Idle and Patrol wander near the current position and
 * switch to Attack as soon as vision reports a target. Attack circles the target in short swoops,
 * firing one spell per swoop, and falls back to Idle when the target is lost. WardenAI.Update
 * feeds damage and target selection to the machine and forces Die at zero hit points. Die
 * broadcasts OnDie and removes the parent object after ten seconds.
 */
using radium;
using UnityEngine;
public class WardenIdle : State
{
	public WardenAI ai;

	private float timeInState;

	private float randomIdleTime = 2f;

	public WardenIdle()
	{
		label = StateLabel.Idle;
	}

	public override void Initialize()
	{
		ai = (WardenAI)parent.monoBehavior;
	}

	public override void EnterState()
	{
		timeInState = 0f;
		// Each entry draws a new wait of 1 to 4 seconds, replacing the initializer value of 2.
		randomIdleTime = UnityEngine.Random.Range(1f, 4f);
		ai.voxelMovement.halted = true;
	}

	public override void Update()
	{
		timeInState += Time.deltaTime;
		if (ai.currentTarget != null)
		{
			parent.TransitionTo(StateLabel.Attack);
		}
		else if (timeInState > randomIdleTime)
		{
			Vector3 offset = UnityEngine.Random.insideUnitSphere * 25f;
			// Flattens the wander offset to at most 25 units across but only 5 up or down.
			offset.y *= 0.2f;
			ai.voxelMovement.target = ai.transform.position + offset;
			parent.TransitionTo(StateLabel.Patrol);
		}
	}
}
public class WardenPatrol : State
{
	public WardenAI ai;

	private float timeInState;

	public WardenPatrol()
	{
		label = StateLabel.Patrol;
	}

	public override void Initialize()
	{
		ai = (WardenAI)parent.monoBehavior;
	}

	public override void EnterState()
	{
		timeInState = 0f;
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
public class WardenAttack : State
{
	public WardenAI ai;

	private float timeSinceSwooped;

	private float randomSwoopTime;

	private Vector3 facing;

	private Vector3 lastTargetLocation;

	private MusicManager music;

	public WardenAttack()
	{
		label = StateLabel.Attack;
	}

	public override void Initialize()
	{
		ai = (WardenAI)parent.monoBehavior;
	}

	public override void EnterState()
	{
		timeSinceSwooped = 0f;
		randomSwoopTime = UnityEngine.Random.Range(0.5f, 3f);
		// Set here too, so a target lost before the first swoop does not send the warden to the world origin.
		lastTargetLocation = ai.transform.position;
		ai.headLook.lookAt = true;
		ai.voxelMovement.orientToPath = false;
		ai.aiAudio.PlayAggroSound();
		music = MusicManager.instance;
	}

	public override void ExitState()
	{
		ai.headLook.lookAt = false;
		ai.voxelMovement.orientToPath = true;
	}

	public override void Update()
	{
		timeSinceSwooped += Time.deltaTime;
		if (ai.currentTarget == null)
		{
			// The warden flies to the last spot it fired at, or stays in place if it never fired.
			ai.voxelMovement.target = lastTargetLocation;
			parent.TransitionTo(StateLabel.Idle);
			return;
		}
		// Faces the spell's current aim point in the horizontal plane; y is zeroed after
		// normalizing.
		Vector3 toAim = ai.spellLauncher.targetPos - ai.spellLauncher.origin.transform.position;
		toAim.Normalize();
		toAim.y = 0f;
		ai.voxelMovement.targetFacing = toAim;
		// A swoop starts only after the random delay has passed and the previous move has
		// finished.
		if (timeSinceSwooped > randomSwoopTime && ai.voxelMovement.halted)
		{
			randomSwoopTime = UnityEngine.Random.Range(2f, 3f);
			timeSinceSwooped = 0f;
			Vector3 swoopPoint = ai.transform.position + UnityEngine.Random.insideUnitSphere * 15f;
			// Takes the direction from the target toward a random point within 15 units of the
			// warden. The new spot lies 2 to 6 units from the target along that direction and 1 to
			// 2 units above the target's height.
			swoopPoint = (swoopPoint - ai.currentTarget.target.transform.position).normalized;
			swoopPoint *= UnityEngine.Random.Range(2f, 6f);
			swoopPoint = ai.currentTarget.target.transform.position + swoopPoint;
			swoopPoint.y = ai.currentTarget.target.transform.position.y + UnityEngine.Random.Range(1f, 2f);
			ai.voxelMovement.target = swoopPoint;
			ai.aiAudio.PlayAggroSound();
			lastTargetLocation = ai.currentTarget.target.targetTransform.position;
			// Aims one unit below the target transform; the same point becomes the retreat spot if
			// the target is lost.
			lastTargetLocation.y--;
			ai.spellLauncher.targetObj = ai.currentTarget.target.targetTransform;
			ai.spellLauncher.targetPos = lastTargetLocation;
			ai.spellLauncher.FireOneShot();
		}
		// Reported on every frame the warden keeps a target.
		music.PlayerIsInDanger();
		ai.headLook.target = ai.currentTarget.target.transform;
	}
}
public class WardenDie : State
{
	public WardenAI ai;

	private float time;

	public WardenDie()
	{
		label = StateLabel.Die;
	}

	public override void Initialize()
	{
		ai = (WardenAI)parent.monoBehavior;
	}

	public override void EnterState()
	{
		time = 0f;
		ai.animator.SetTrigger("die");
		// BroadcastMessage calls OnDie on the parent object and on all of its children.
		ai.transform.parent.BroadcastMessage("OnDie");
	}

	public override void Update()
	{
		time += Time.deltaTime;
		// The corpse stays for ten seconds before the whole parent hierarchy is destroyed.
		if (time > 10f)
		{
			Object.Destroy(ai.transform.parent.gameObject);
		}
	}
}
public class WardenAI : MonoBehaviour
{
	[Header("AI Components")]
	public Animator animator;

	public VoxelMovement voxelMovement;

	public Transform root;

	public AIVision vision;

	public Damageable damageable;

	public AIAudio aiAudio;

	public AISpellLauncher spellLauncher;

	[HideInInspector]
	public Vector3 homeLocation;

	[Header("Xtra Stuff")]
	public SmoothLookAt headLook;

	public Transform eyeOrigin;

	public GameObject headLight;

	public GameObject deathEffect;

	public StateMachine stateMachine;

	[HideInInspector]
	public PotentialTarget currentTarget;

	private void Awake()
	{
		stateMachine = new StateMachine(this);
		stateMachine.AddState(new WardenIdle());
		stateMachine.AddState(new WardenPatrol());
		stateMachine.AddState(new WardenAttack());
		stateMachine.AddState(new WardenDie());
	}

	private void Start()
	{
		// Records the spawn position after Awake has built the states.
		homeLocation = base.transform.position;
	}

	private void Update()
	{
		// Damage is drained only while alive; at zero hit points the Die transition is requested
		// every frame, and the machine keeps updating.
		if (damageable.hitPoints > 0f)
		{
			if (damageable.TakeAllDamage() > 0f)
			{
				animator.SetTrigger("hit");
			}
			currentTarget = vision.GetClosestActiveTarget();
		}
		else
		{
			stateMachine.TransitionTo(StateLabel.Die);
		}
		stateMachine.Update();
	}

	public void OnDie()
	{
		aiAudio.PlayDeathSound();
		headLight.SetActive(value: false);
		deathEffect.SetActive(value: true);
		GetComponent<AITarget>().targetActive = false;
		GetComponent<PathSpring>().enabled = false;
		ArgonMain.instance.enemiesKilled++;
	}
}
