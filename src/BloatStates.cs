using UnityEngine;

/// <summary>
/// Idle state: halts for a random 1 to 4 seconds, then wanders to a point within 15 units of the
/// tether and patrols. A target always wins. EnterState first runs inside BloatAI.Awake, before
/// its audio exists, so it touches only movement.
/// </summary>
public class BloatIdle : State {

	BloatAI ai;
	private float timeInState;
	private float randIdleTime;

	public BloatIdle() {
		this.label = StateLabel.Idle;
	}

	public override void Initialize() {
		this.ai = (BloatAI) this.parent.monoBehavior;
	}

	public override void EnterState() {
		timeInState = 0;
		randIdleTime = Random.Range(1f, 4f);
		ai.voxelMovement.halted = true;
	}

	public override void Update() {
		timeInState += Time.deltaTime;

		if(ai.currentTarget != null) {
			this.parent.TransitionTo(StateLabel.Attack);
			return;
		}

		if(timeInState > randIdleTime) {
			Vector3 wander = Random.insideUnitSphere * 15f;
			wander.y = 0;
			ai.voxelMovement.target = ai.tetherOrigin + wander;
			this.parent.TransitionTo(StateLabel.Patrol);
		}
	}
}

/// <summary>
/// Patrol state: moves to the point Idle chose and goes back to Idle once halted, after at least
/// two seconds so the path has time to start.
/// </summary>
public class BloatPatrol : State {

	BloatAI ai;
	private float timeInState;

	public BloatPatrol() {
		this.label = StateLabel.Patrol;
	}

	public override void Initialize() {
		this.ai = (BloatAI) this.parent.monoBehavior;
	}

	public override void EnterState() {
		timeInState = 0;
	}

	public override void Update() {
		timeInState += Time.deltaTime;

		if(ai.currentTarget != null) {
			this.parent.TransitionTo(StateLabel.Attack);
			return;
		}

		if(timeInState > 2 && ai.voxelMovement.halted) {
			this.parent.TransitionTo(StateLabel.Idle);
		}
	}
}

/// <summary>
/// Attack state: stays near the tether, faces a visible target, mutters and runs the tentacle and
/// popper attacks each frame. After one second without a target it patrols back to the tether.
/// </summary>
public class BloatAttack : State {

	BloatAI ai;
	private float timeWithoutTarget;

	public BloatAttack() {
		this.label = StateLabel.Attack;
	}

	public override void Initialize() {
		this.ai = (BloatAI) this.parent.monoBehavior;
	}

	public override void EnterState() {
		timeWithoutTarget = 0;
		ai.voxelMovement.target = ai.tetherOrigin;
	}

	public override void ExitState() {
		ai.voxelMovement.orientToPath = true;
	}

	public override void Update() {
		if(ai.currentTarget == null) {
			timeWithoutTarget += Time.deltaTime;
			if(timeWithoutTarget > 1f) {
				ai.voxelMovement.target = ai.tetherOrigin;
				this.parent.TransitionTo(StateLabel.Patrol);
			}
			return;
		}
		timeWithoutTarget = 0;

		if(ai.currentTarget.isVisible) {
			Vector3 facing = ai.currentTarget.direction;
			facing.y = 0;
			ai.voxelMovement.targetFacing = facing.normalized;
			ai.voxelMovement.orientToPath = false;
		}

		ai.PlayGibberish();
		ai.AttackPlayer();

		MusicManager.instance.PlayerIsInDanger();
	}
}

/// <summary>
/// Die state: plays the death, tells the hierarchy (OnDie), runs the death sequence and destroys
/// the parent after 10 seconds, well after the sequence's 2.5 s wait.
/// </summary>
public class BloatDie : State {

	BloatAI ai;
	private float time;

	public BloatDie() {
		this.label = StateLabel.Die;
	}

	public override void Initialize() {
		this.ai = (BloatAI) this.parent.monoBehavior;
	}

	public override void EnterState() {
		ai.animator.SetTrigger("die");
		ai.voxelMovement.moveToTarget = false;
		ai.transform.parent.BroadcastMessage("OnDie", SendMessageOptions.DontRequireReceiver);
		ai.StartCoroutine(ai.DeathSequence());
		time = 0;
	}

	public override void Update() {
		time += Time.deltaTime;
		if(time > 10) {
			Object.Destroy(ai.transform.parent.gameObject);
		}
	}
}
