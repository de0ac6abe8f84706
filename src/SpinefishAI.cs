/*
 * Drives a water-bound biting enemy. Awake gives pathing a flat 3x3 footprint and registers idle,
 * patrol and aggro states. Each frame the animated swim speed eases toward targetSwimSpeed, which
 * the states set; the target is then refreshed and the state machine ticks. Attack, called by the
 * aggro state, plays the bite and damages a sphere around bitePosition.
 */
using UnityEngine;
using radium;
using RootMotion.FinalIK;
using RootMotion;

public class SpinefishAI : MonoBehaviour
{
    public Animator animator;
    public VoxelMovement voxelMovement;
    public AIVision vision;

    [Header("Bite Attack")]
    public LayerMask layersToDamage;
    public Damage damage;
    public float dmgRadius;
    public bool dmgFalloff;
    public Transform bitePosition;
    public AudioClip biteClip;
    private AudioSource source;

    public float targetSwimSpeed;
    private float swimSpeed = 0f;

    public StateMachine state_machine;
    private TerrainManager terrain;

    [HideInInspector]
    public PotentialTarget currentTarget;

    void Awake()
    {
        terrain = TerrainManager.instance;
        source = SoundUtils.AddAudioSource(gameObject, true);
        source.maxDistance = 25.0f;

        // The nine offsets cover the fish's own cell and its eight horizontal neighbours at the
        // same height.
        voxelMovement.pathSettings.collision = new IntVec3[9];
        voxelMovement.pathSettings.collision[0] = new IntVec3(-1, 0, -1);
        voxelMovement.pathSettings.collision[1] = new IntVec3(0, 0, -1);
        voxelMovement.pathSettings.collision[2] = new IntVec3(1, 0, -1);

        voxelMovement.pathSettings.collision[3] = new IntVec3(-1, 0, 0);
        voxelMovement.pathSettings.collision[4] = new IntVec3(0, 0, 0);
        voxelMovement.pathSettings.collision[5] = new IntVec3(1, 0, 0);

        voxelMovement.pathSettings.collision[6] = new IntVec3(-1, 0, 1);
        voxelMovement.pathSettings.collision[7] = new IntVec3(0, 0, 1);
        voxelMovement.pathSettings.collision[8] = new IntVec3(1, 0, 1);

        state_machine = new StateMachine(this);
        state_machine.AddState(new SpinefishIdle());
        state_machine.AddState(new SpinefishPatrol());
        state_machine.AddState(new SpinefishAggro());
    }

    void Update()
    {
        // Eases at 5 units per second, so going from 0.2 to 2.5 takes 0.46 s instead of jumping.
        swimSpeed = Mathf.MoveTowards(swimSpeed, targetSwimSpeed, 5f * Time.deltaTime);
        animator.SetFloat("swimSpeed", swimSpeed);

        UpdateCurrentTarget();

        state_machine.Update();
    }    

    public void Attack()
    {
        animator.SetTrigger("attack");
        source.PlayOneShot(biteClip);
        DamageManager.instance.DamageSphere(bitePosition.position, layersToDamage, damage, dmgRadius, dmgFalloff);
    }
    
    public void UpdateCurrentTarget()
    {
        // Cleared first so that a target which leaves the water is dropped in the same frame.
        currentTarget = null;

        PotentialTarget p_target = vision.GetClosestActiveTarget();
        if (p_target != null)
        {
            // Only targets at most one unit above the water level count. With waterLevel 10, a
            // target at y 11 is kept and one at y 11.5 is ignored.
            if (p_target.target.transform.position.y <= terrain.waterLevel + 1f)
            {
                currentTarget = p_target;
            }
        }
    }
}
