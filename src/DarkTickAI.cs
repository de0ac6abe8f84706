/*
 * Controls a small enemy through four states built in Awake. Idle and Patrol wait and wander,
 * Attack launches it at a target, and Die plays its end. Update refreshes the closest target while
 * the tick is alive, forces the Die state otherwise, and then runs the machine. OnDie is reached
 * by message from the Die state; it turns the tick into a falling physics body with an explosion
 * and counts the kill.
 */
using UnityEngine;

public class DarkTickAI : MonoBehaviour
{
    [Header("Visuals / Effects")]
    public GameObject explosion;
    public GameObject mesh;
    public GameObject backLight;

	[Header("Movement & States")]
	public Animator animator;
	public VoxelMovement voxelMovement;
	public AIVision vision;
    public StateMachine state_machine;

    [Header("Audio")]
    public AudioSource source;
    public AudioClip attack;
    public float attackVolume;
    public AudioClip die;
    public float dieVolume;
    public AudioSource scuttleSource;

    [HideInInspector]
    public PotentialTarget current_target;
    [HideInInspector]
	public Rigidbody body;
	Damageable damageable;

    void Awake()
    {
        damageable = GetComponent<Damageable>();
        body = GetComponent<Rigidbody>();

        state_machine = new StateMachine(this);
        state_machine.AddState(new DarkTickIdle());
        state_machine.AddState(new DarkTickPatrol());
        state_machine.AddState(new DarkTickAttack());
        state_machine.AddState(new DarkTickDie());

    }

    void OnEnable()
    {
    }

    void Update()
    {
        if(damageable.hitPoints > 0)
		{
            current_target = vision.GetClosestActiveTarget();
        }
        else // death calls state machine
        {
			state_machine.TransitionTo(StateLabel.Die);
        }

        // update state machine
		state_machine.Update();
    }

    void OnDie()
    {
        source.PlayOneShot(die, dieVolume);

        animator.SetTrigger("die");
        voxelMovement.enabled = false;
        mesh.SetActive(false);
        backLight.SetActive(false);
        GetComponent<TerrainCollisionGenerator>().enabled = false;

        // Hands the body to physics so the dead tick falls under gravity.
        body.isKinematic = false;
        body.useGravity = true;

        explosion.transform.position = transform.position;
        explosion.SetActive(true);

        ArgonMain.instance.enemiesKilled++;
    }
}
