/*
 * Drives a waspet through a state machine of idle, patrol, attack and die states that share this
 * component's references. Awake builds the machine before OnEnable starts it in Idle. Each frame,
 * Update either refreshes currentTarget from vision while hit points remain or moves to Die once
 * they are gone, then ticks the current state. OnDie switches off movement, vision, animation and
 * the head light, and plays the death effect and sound.
 */
using UnityEngine;
using radium;

public class WaspetAI : MonoBehaviour {

	public Animator animator;
	public AISpellLauncher spellLauncher;
	public VoxelMovement voxelMovement;
	public AIVision vision;
	public GameObject headLight;
	public SkinnedMeshRenderer skinMesh;
	public GameObject deathEffect;
	public AIAudio aiAudio;
	public LayerMask impactMask;
	Damageable damageable;

	public StateMachine stateMachine;

	[HideInInspector] public PotentialTarget currentTarget;

	void Awake () {
		damageable = GetComponent<Damageable>();

		stateMachine = new StateMachine(this);
		stateMachine.AddState(new WaspetIdle());
		stateMachine.AddState(new WaspetPatrol());
		stateMachine.AddState(new WaspetAttack());
		stateMachine.AddState(new WaspetDie());
	}

	void OnEnable () {
		stateMachine.TransitionTo(StateLabel.Idle);
		aiAudio.PlayAmbientLoop();
	}

	void Update () {

		if (damageable.hitPoints > 0f) {
			damageable.TakeAllDamage();
			// SCAN FOR TARGET
			currentTarget = vision.GetClosestActiveTarget();
		}
		else {
			// start AI death state
			stateMachine.TransitionTo(StateLabel.Die);
		}

		// update state machine
		stateMachine.Update();
	}


	public void OnDie () {
		GetComponent<PathSpring>().enabled = false;
		voxelMovement.moveToTarget = false;
		animator.enabled = false;
		headLight.SetActive(false);
		vision.enabled = false;
		GetComponent<AITarget>().targetActive = false;
		deathEffect.SetActive(true);
		aiAudio.StopAmbientLoop();
		aiAudio.PlayDeathSound();
	}
}
