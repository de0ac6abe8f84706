/*
 * Drives a tethered enemy through a state machine with idle, patrol, attack and die states. Each
 * frame Update first applies pending damage, playing the hit animation and sound. It then
 * refreshes the closest visible target while hit points remain, or forces the Die state once they
 * reach zero, and finally ticks the machine. AttackPlayer runs two timers: one sends a vine strike
 * from whichever vine attack is idle when the top block under the target sits above height 10, the
 * other spits small enemies from the object pool. Start plays the spawn clip on the audio source
 * that Awake creates, so Awake must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using radium;

public class BloatAI : MonoBehaviour
{
    public Animator animator;

    public Transform root;


    public Damageable damageable;

    [Header("Visuals")]
    public SkinnedMeshRenderer skinMesh;
    public GameObject deathEffect;

    [Header("Gibberish Audio")]
    public AudioClip[] gibberClips;
    private RandomAudioPlayer gibberishPlayer;

    [Header("Other Audio")]
    public AudioClip spawnClip;
    public AudioClip dieClip;
    public AudioClip hitClip;
    private AudioSource mainSource;
    private float spawnVolume = 1.0f;
    private float dieVolume = 1.0f;
    private float hitVolume = 1.0f;

    [Header("Tentacle Attack")]
    public VineAttack vineAttackA;
    public VineAttack vineAttackB;

    /// <summary>
    /// Rerolled to between 1 and 3 seconds after each vine strike; only the first strike waits the
    /// initial 3 seconds.
    /// </summary>
    private float tentacleAttackDelay = 3f;
    private float timeSinceTentacleAttack;

    [Header("Spawn Poppers")]
    public PooledType popperPrefab;
    public Transform popperSpawnPoint;

    private float timeSincePopperSpawn;


    [HideInInspector]
    public PotentialTarget currentTarget;
    private AIVision vision;

    [HideInInspector]
    public VoxelMovement voxelMovement;

    [HideInInspector]
    public StateMachine stateMachine;

    [HideInInspector]
    public Vector3 tetherOrigin;
    private TerrainManager terrain;
    /// <summary>
    /// Reused buffer that GetTopBlocks fills in every AttackPlayer call, instead of a new list each
    /// frame.
    /// </summary>
    private List<IntVec3> blocks;

    void Awake()
    {
        vision = GetComponent<AIVision>();
        voxelMovement = GetComponent<VoxelMovement>();
        terrain = TerrainManager.instance;
        blocks = new List<IntVec3>();
        // The machine gets this component and its four states here, before any Update ticks it.
        stateMachine = new StateMachine(this);
        stateMachine.AddState(new BloatIdle());
        stateMachine.AddState(new BloatPatrol());
        stateMachine.AddState(new BloatAttack());
        stateMachine.AddState(new BloatDie());
        gibberishPlayer = new RandomAudioPlayer(gameObject, true, gibberClips);
        mainSource = SoundUtils.AddAudioSource(gameObject, true);
        mainSource.maxDistance = 80f;
    }

    void Start()
    {
        tetherOrigin = transform.position;
        mainSource.PlayOneShot(spawnClip, spawnVolume);
    }

    void Update()
    {
        // Damage is drained before the hit-point check, so a killing blow leads to the Die
        // transition in the same frame.
        TakeDamage();

        if(damageable.hitPoints > 0)
        {
            currentTarget = vision.GetClosestActiveTarget();
        }
        else
        {
            // Issued on every frame once hit points are zero or below, not only on the first.
            stateMachine.TransitionTo(StateLabel.Die);
        }

        stateMachine.Update();
    }

    private void TakeDamage()
    {
        if(damageable.TakeAllDamage() > 0f)
        {
            animator.SetTrigger("hit");
            mainSource.PlayOneShot(hitClip, hitVolume);
        }
    }

    public void PlayGibberish()
    {
        gibberishPlayer.Update();
    }

    public void AttackPlayer()
    {
        if (currentTarget == null)
            return;

        // This timer advances only while a target exists, because the null check above returns
        // first.
        timeSinceTentacleAttack += Time.deltaTime;

        Vector3 playerPos = currentTarget.target.targetTransform.position;
        // Fills blocks with the terrain's top blocks for the target's voxel; only the first entry
        // is checked below.
        terrain.GetTopBlocks(terrain.WorldSpaceToWorldVoxel(playerPos), 2, ref blocks);

        if(blocks.Count > 0)
        {
            if(blocks[0].y > 10 && timeSinceTentacleAttack > tentacleAttackDelay)
            {
                VineAttack vineToUse = null;
                // If both vine attacks are idle, B is used because its check runs second. If
                // neither is idle, nothing fires and the timer keeps growing, so a strike follows
                // on the first frame one frees up.
                if(vineAttackA.activeVines <= 0)
                {
                    vineToUse = vineAttackA;
                }
                if(vineAttackB.activeVines <= 0)
                {
                    vineToUse = vineAttackB;
                }
                if(vineToUse != null)
                {
                    timeSinceTentacleAttack = 0f;
                    // For example, after a roll of 1.7 the next strike needs
                    // timeSinceTentacleAttack above 1.7 seconds.
                    tentacleAttackDelay = Random.Range(1f, 3f);
                    vineToUse.AttackPosition(playerPos);
                }
            }
        }

        timeSincePopperSpawn += Time.deltaTime;

        // Spawns only after 4 seconds and while fewer than three poppers are listed in
        // EnemyManager. SpawnPopper zeroes the timer before its first yield, so each call here
        // starts at most one spawn.
        if(timeSincePopperSpawn > 4f && EnemyManager.instance.poppers.Count < 3)
        {
            StartCoroutine(SpawnPopper());
        }
    }

    public IEnumerator SpawnPopper()
    {
        timeSincePopperSpawn = 0f;
        animator.SetTrigger("spit");

        // Half a second passes between the spit animation trigger and the popper appearing.
        yield return new WaitForSeconds(.5f);

        GameObject popper = ObjectPool.instance.GetObjectFromPool(popperPrefab, popperSpawnPoint.position, true);
        // The pooled popper is tethered to this transform rather than to EnemyManager's tether.
        popper.GetComponentInChildren<PopperAI>().tetherTransform = transform;

        yield break;
    }

    public IEnumerator DeathSequence()
    {
        mainSource.PlayOneShot(dieClip, dieVolume);
        // Marks the target inactive at once. Vision, the death effect and the kill count wait 2.5
        // seconds.
        GetComponent<AITarget>().targetActive = false;

        QuestManager.instance.CompleteQuest(Quest.KILL_BLOAT);

        yield return new WaitForSeconds(2.5f);

        vision.enabled = false;
        deathEffect.SetActive(true);
        // Once dying, the skinned mesh keeps updating when off screen and stops casting shadows.
        skinMesh.updateWhenOffscreen = true;
        skinMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        ArgonMain.instance.enemiesKilled++;

        yield break;
    }
}
