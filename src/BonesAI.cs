/*
 * Drives a skeleton enemy through its idle, patrol, aggro, attack and die states. Each frame while
 * hit points remain, it applies pending damage and refreshes current_target from AIVision before
 * the current state updates. At zero or fewer hit points it moves to the Die state instead. OnDie
 * is reached through the Die state's broadcast; it turns off movement, vision and targeting, shows
 * the death effect and counts the kill.
 */
using UnityEngine;

public class BonesAI : MonoBehaviour
{
    public Animator animator;
    public VoxelMovement voxelMovement;
    public AIVision vision;
    public AISpellLauncher spellLauncher;
    public GameObject headLight;
    public TerrainCollisionGenerator[] collisionGenerators;
    public SkinnedMeshRenderer skinMesh;
    public GameObject deathEffect;
    public AIAudio aiAudio;
    public SmoothLookAt torsoAim;

    [HideInInspector]
    public PotentialTarget current_target;
    public StateMachine state_machine;
    Damageable damageable;
    float smoothVel;

    void Awake()
    {
        damageable = GetComponent<Damageable>();
        
        state_machine = new StateMachine(this);
        state_machine.AddState(new BonesIdle());
        state_machine.AddState(new BonesPatrol());
        state_machine.AddState(new BonesAggro());
		state_machine.AddState (new BonesAttack ());
        state_machine.AddState(new BonesDie());
    }

	void OnEnable()
	{
        // Going back to Idle on every enable resets a reactivated skeleton's behaviour. This
        // relies on the states having been added in Awake.
        state_machine.TransitionTo(StateLabel.Idle);
	}

    void Update()
    {
        if (damageable.hitPoints > 0)
        {
            TakeDamage();
            current_target = vision.GetClosestActiveTarget();
            
        }
        else
        {
            state_machine.TransitionTo(StateLabel.Die);
        }

        state_machine.Update();
    }

    void TakeDamage()
    {
        // Only the hit reaction depends on the result: a positive amount triggers the hit
        // animation.
        if(damageable.TakeAllDamage() > 0)
        {
            animator.SetTrigger("trigger_hit");
        }
    }

    public void OnDie()
    {
        headLight.SetActive(false);
        voxelMovement.enabled = false;
        vision.enabled = false;
        GetComponent<AITarget>().targetActive = false;
        deathEffect.SetActive(true);
        animator.enabled = false;
        skinMesh.updateWhenOffscreen = true;

        aiAudio.PlayAggroSound();
        aiAudio.PlayDeathSound();

        ArgonMain.instance.enemiesKilled++;
    }
}
