/*
 * Runs a large enemy with bite, acid and bat swarm attacks. Start gathers its sibling components,
 * registers idle, patrol, aggro, attack and die states and moves the movement root onto the
 * closest top block near the spawn point. Each frame, while hit points remain, it plays gibberish
 * audio, drains damage and refreshes the closest target; otherwise it sends the state machine to
 * Die. AttackTarget chooses an attack from distance, angle and cooldowns. Acid is split between
 * SpitAcidAttack, which stores the target and starts the animation, and a later SpitAcid call,
 * which fires.
 */
using radium;
using System.Collections;
using UnityEngine;

public class SilkenMotherAI : MonoBehaviour
{
    public Animator animator;
    public Transform spitPoint;
    public SmoothLookAt lookAt;
    public GameObject deathEffect;

    [Header("Bite Attack")]
    public AudioClip biteClip;
    private float biteVolume = 1.0f;
    private Damage biteDamage = new Damage(30.0f, DamageType.BLUDGEON);

    [Header("Acid Attack")]
    public AudioClip spitClip;
    private float spitVolume = 1.0f;

    [Header("Bat Swarm Attack")]
    public GameObject swarm;
    /// <summary>
    /// Holds the swarm from the last bat spit. Another swarm is spawned only once this compares
    /// equal to null, which Unity also reports after the GameObject is destroyed.
    /// </summary>
    public GameObject lastSpawnedSwarm = null;
    public AudioClip spawnSwarmClip;
    private float spawnSwarmVolume = 1.0f;

    /// <summary>
    /// Cooldowns: each timeSince value advances only inside AttackTarget and is compared with its
    /// timeTill value, which the matching attack rerolls at random. timeSinceAttack against
    /// attackDelay keeps at least 2 s between any two attacks.
    /// </summary>
    private float timeSinceAcidSpit = 0;
    private float timeSinceBite = 0;
    private float timeSinceBatSpit = 0;
    private float timeTillAcidSpit = 0;
    private float timeTillBite = 0;
    private float timeTillBatSpit = 0;
    private float timeSinceAttack = 0;
    private float attackDelay = 2.0f;

    [Header("Generic Audio")]
    public AudioClip dieClip;
    private float dieVolume = 1.0f;

    public AudioClip spawnClip;
    private float spawnVolume = 1.0f;

    private AudioSource source;

    [Header("Gibberish Audio")]
    public AudioClip[] gibberClips;
    private RandomAudioPlayer gibberishPlayer;

    [HideInInspector]
    public Vector3 spawnHome;

    [HideInInspector]
    public VoxelMovement voxelMovement;
    private Damageable damageable;
    private AIVision vision;
    private AITarget target;
    private AIProjectileLauncher projectileLauncher;
    public PotentialTarget currentTarget;
    private Transform acidTarget;
    public StateMachine stateMachine;

    void Awake()
    {
        // Created in Awake so the source exists before Start plays the spawn clip.
        source = SoundUtils.AddAudioSource(gameObject, true);
        source.maxDistance = 80.0f;

        gibberishPlayer = new RandomAudioPlayer(gameObject, true, gibberClips);
    }

    // Use this for initialization
    void Start ()
    {
        voxelMovement = GetComponent<VoxelMovement>();
        damageable = GetComponent<Damageable>();
        vision = GetComponent<AIVision>();
        target = GetComponent<AITarget>();
        projectileLauncher = GetComponent<AIProjectileLauncher>();

        stateMachine = new StateMachine(this);
        stateMachine.AddState(new SilkenMotherIdle());
        stateMachine.AddState(new SilkenMotherPatrol());
        stateMachine.AddState(new SilkenMotherAggro());
        stateMachine.AddState(new SilkenMotherAttack());
        stateMachine.AddState(new SilkenMotherDie());

        source.PlayOneShot(spawnClip, spawnVolume);
        spawnHome = transform.position;
        IntVec3 spawn = TerrainManager.instance.WorldSpaceToWorldVoxel(spawnHome);
        bool solid_block;
        IntVec3 closest_top_block = TerrainManager.instance.FindClosestTopBlock(spawn, 10, out solid_block);
        voxelMovement.root.position = TerrainManager.instance.WorldVoxelToWorldSpace(closest_top_block);

    }

    // Update is called once per frame
    void Update ()
    {
        // Both branches still tick the state machine. Once hit points reach zero, Die is requested
        // again on every frame.
        if (damageable.hitPoints > 0.0f)
        {
            gibberishPlayer.Update();
            TakeDamage();
            currentTarget = vision.GetClosestActiveTarget();
        }
        else
        {
            stateMachine.TransitionTo(StateLabel.Die);
        }

        stateMachine.Update();
	}

    void TakeDamage()
    {
        float damage = damageable.TakeAllDamage();
        if (damage > 0.0f)
        {
            animator.SetTrigger("hit");
        }
    }

    void OnDie()
    {
        StartCoroutine(Die());
    }

    /// <summary>
    /// The quest is completed 3 s after death, and only in the FLORID_PEAKS biome.
    /// </summary>
    IEnumerator Die()
    {
        voxelMovement.moveToTarget = false;
        animator.SetTrigger("die");        
        source.PlayOneShot(dieClip, dieVolume);
        target.targetActive = false;
        deathEffect.SetActive(true);
        ArgonMain.instance.enemiesKilled++;

        yield return new WaitForSeconds(3.0f);

        BiomeEnum biome = TerrainManager.instance.biome;
        switch (biome)
        {
            case BiomeEnum.FLORID_PEAKS:
                QuestManager.instance.CompleteQuest(Quest.KILL_SILKEN_MOTHER);
                break;
            default:
            break;
        }
        
    }

    public void AttackTarget(PotentialTarget target)
    {
        Transform target_transform = target.target.targetTransform;
        Vector3 to_target = target_transform.position - transform.position;
        float dist_to_target = to_target.magnitude;
        float angle_to_target = Vector3.Angle(transform.forward, to_target.normalized);

        timeSinceAttack += Time.deltaTime;
        timeSinceAcidSpit += Time.deltaTime;
        timeSinceBite += Time.deltaTime;
        timeSinceBatSpit += Time.deltaTime;

        // Branches are tried in order. Example: a visible target 10 units away and 30 degrees off
        // forward, with cooldowns passed, gets a bite. At 25 units with no live swarm it gets
        // bats, which need neither visibility nor angle. At 25 units with a swarm alive, or at 50
        // units within 35 degrees, it gets acid.
        if (dist_to_target <= 15.0f && angle_to_target < 45.0f && timeSinceBite > timeTillBite && timeSinceAttack > attackDelay && target.isVisible)
        {
            StartCoroutine(BiteAttack(target_transform));
        }
        else if (dist_to_target < 40.0f && dist_to_target >= 15.0f && timeSinceBatSpit > timeTillBatSpit && timeSinceAttack > attackDelay && lastSpawnedSwarm == null)
        {
            StartCoroutine(SpitBats(target_transform));
        }
        else if (dist_to_target < 70.0f && angle_to_target < 35.0f && timeSinceAcidSpit > timeTillAcidSpit && timeSinceAttack > attackDelay && target.isVisible)
        {
            SpitAcidAttack(target_transform);
        }
    }

    /// <summary>
    /// Only stores the target and triggers the animation; the projectile is fired when SpitAcid is
    /// called later, for example through SilkenMotherCallbacks.
    /// </summary>
    public void SpitAcidAttack(Transform target)
    {
        timeSinceAttack = 0.0f;
        timeSinceAcidSpit = 0.0f;
        timeTillAcidSpit = Random.Range(2.0f, 5.0f);

        acidTarget = target;
        animator.SetTrigger("acid_spit");        
    }

    public void SpitAcid()
    {        
        source.PlayOneShot(spitClip, spitVolume);
        projectileLauncher.FireAtTarget(acidTarget);
    }

    public IEnumerator SpitBats(Transform target)
    {
        // Timers are reset before the first yield, so the 2 s attackDelay covers the 1 s wait and
        // no other attack starts before the bats appear.
        timeSinceAttack = 0.0f;
        timeSinceBatSpit = 0.0f;
        timeTillBatSpit = Random.Range(15.0f, 20.0f);
        
        animator.SetTrigger("bat_spit");

        yield return new WaitForSeconds(1.0f);
        source.PlayOneShot(spawnSwarmClip, spawnSwarmVolume);

        GameObject bats = Instantiate(swarm, spitPoint.position, Quaternion.identity) as GameObject;
        bats.SetActive(true);
        lastSpawnedSwarm = bats;        
    }

    public IEnumerator BiteAttack(Transform target)
    {
        timeSinceAttack = 0.0f;
        timeSinceBite = 0.0f;
        timeTillBite = Random.Range(1.0f, 3.0f);

        animator.SetTrigger("bite");

        // Damage lands 0.2 s after the bite trigger and is centred on spitPoint.
        yield return new WaitForSeconds(0.2f);
        source.PlayOneShot(biteClip, biteVolume);
        DamageManager.instance.DamagePlayers(spitPoint.position, biteDamage, 10f, false);
    }
}
