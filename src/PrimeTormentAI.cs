/*
 * Runs a boss whose health is the hit points of its shielded eyes. Awake builds a state machine
 * with idle, patrol, attack and die states. Each frame, Update refreshes the eye shields and hit
 * reactions and picks the closest visible target while any eye has hit points left; once none do,
 * it moves to the die state. The attack state calls back into LookAtTarget, PlayGibberish and
 * Attack, which time the doom walls, vine strikes and egg drops. The die state starts
 * DeathSequence.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DestructableEye {

    public bool dead = false;

    public Damageable damageable;
    public GameObject intactGeo;
    public GameObject destroyedGeo;

    public SmoothLookAt lookAt;

    public AITarget target;

    public GameObject bloodSplat;

    public EnemyBoxShield shield;

    public void Die() {

        // Repeat calls return here, so killing an eye twice has no further effect.
        if(dead) {
            return;
        }

        dead = true;

        intactGeo.SetActive(false);
        destroyedGeo.SetActive(true);

        lookAt.enabled = false;
        target.targetActive = false;

        bloodSplat.SetActive(true);

    }

    /// <summary>
    /// Points the eye's SmoothLookAt at the given transform and switches tracking on.
    /// </summary>
    public void LookAt(Transform point) {
        this.lookAt.target = point;
        this.lookAt.lookAt = true;
    }

}

public class PrimeTormentAI : MonoBehaviour {

	public Animator animator;
	public Transform root;

    [Header("Damageable Eyes")]
    public DestructableEye[] eyes;

    [Header("Visuals")]
    public SkinnedMeshRenderer skinMesh;
    public GameObject deathEffect;

    [Header("Gibberish Audio")]
    public AudioClip[] gibberClips;
    private RandomAudioPlayer gibberishPlayer;

    [Header("Other Audio")]
    public AudioClip spawnClip;
    public AudioClip dieClip;
    public AudioClip eyeDieClip;
    public AudioClip eyeHitClip;

    private float spawnVolume = 1f;
    private float dieVolume = 1f;
    private float eyeDieVolume = 1f;
    private float eyeHitVolume = 1f;
    
    private AudioSource mainSource;

    [Header("Bottom Mouth Attack")]
    public Transform eggDropPoint;
    public PooledType eggType;
    /// <summary>
    /// The delay is rerolled to 5 to 10 s after each drop, so only the first drop uses 3 s.
    /// </summary>
    private float timeSinceDroppedEgg = 0;
    private float timeTillDropEgg = 3f;

    [Header("Doom Wall")]
    public DoomWall doomWall;
    private float timeSinceDoomWall = 0;
    private float timeTillDoomWall = 15f;

    [Header("Tentacle Attack")]
    public VineAttack vineAttackA;
    public VineAttack vineAttackB;
    private float timeSinceTentacleAttack = 0;
    /// <summary>
    /// Starts at 3 s and is rerolled to 1 to 3 s after each vine strike.
    /// </summary>
    private float tentacleAttackDelay = 3f;
    private TerrainManager terrain;
    /// <summary>
    /// Filled by reference in GetTopBlocks on each strike attempt; it is created once in Awake.
    /// </summary>
    private List<radium.IntVec3> blocks;

    [HideInInspector]
    public PotentialTarget currentTarget;
    private AIVision vision;
    [HideInInspector]
    public VoxelMovement voxelMovement;
    [HideInInspector]
	public StateMachine stateMachine;
    [HideInInspector]
    public Vector3 homePosition; 
    

	// Use this for initialization
	void Awake () {
        vision = GetComponent<AIVision>();
		voxelMovement = GetComponent<VoxelMovement>();


        // Each state casts parent.monoBehavior to this class in Initialize, so the machine is
        // built around this component.
        stateMachine = new StateMachine(this);
		stateMachine.AddState(new PrimeTormentIdle());
		stateMachine.AddState(new PrimeTormentPatrol());
		stateMachine.AddState(new PrimeTormentAttack());
		stateMachine.AddState(new PrimeTormentDie());

        gibberishPlayer = new RandomAudioPlayer(gameObject, true, gibberClips);
        gibberishPlayer.minDelay = 2f;
        gibberishPlayer.minDelay = 4f;

        mainSource = SoundUtils.AddAudioSource(gameObject, true);
        mainSource.maxDistance = 80;

        terrain = TerrainManager.instance;
        blocks = new List<radium.IntVec3>();

        //Eye setup

        int eyeHP = 500;

        // Every eye starts at 500 hit points, so the three eyes that UpdateEyes indexes hold 1500
        // between them.
        for (int i = 0; i < eyes.Length; i++) {
            eyes[i].damageable.hitPoints = eyeHP;
            eyes[i].damageable.maxHitPoints = eyeHP;
            eyes[i].shield.size = 2f;
        }

    }

    void Start() {
        homePosition = transform.position;
        mainSource.PlayOneShot(spawnClip, spawnVolume);

        // Publishes this transform on EnemyManager as popperTetherTransform.
        EnemyManager.instance.popperTetherTransform = transform;
    }

	// Update is called once per frame
	void Update () {
        
        UpdateEyes();

        // Once no eye has hit points left, currentTarget keeps its last value and the die state is
        // requested every frame.
        if(GetTotalHitPointsLeft() > 0) {
            currentTarget = vision.GetClosestActiveTarget();
        }
        else {
            stateMachine.TransitionTo(StateLabel.Die);
        }

        // Still runs after death so the die state can count down.
        stateMachine.Update();
    }

    /// <summary>
    /// Runs every frame. It first enforces shield order, then plays a hit animation and sound for
    /// each eye whose TakeAllDamage call returns more than zero.
    /// </summary>
    private void UpdateEyes() {

        // Eye 0's shield is turned off every frame. Eye 1 stays shielded while eye 0 has hit
        // points, and eye 2 while eye 1 does, so the eyes can only be destroyed in the order top,
        // left, bottom.
        eyes[0].shield.TurnOff();

        //Toggle shield(s) per dead eye
        if(eyes[0].damageable.hitPoints <= 0) {
            eyes[1].shield.TurnOff();
        }
        else {
            eyes[1].shield.TurnOn();
        }

        if(eyes[1].damageable.hitPoints <= 0) {
            eyes[2].shield.TurnOff();
        }
        else {
            eyes[2].shield.TurnOn();
        }

        //Check hits
        if(eyes[0].damageable.TakeAllDamage() > 0) {
            animator.SetTrigger("topeye_hit");
            mainSource.PlayOneShot(eyeHitClip, eyeHitVolume);
        }

        if (eyes[1].damageable.TakeAllDamage() > 0) {
            animator.SetTrigger("lefteye_hit");
            mainSource.PlayOneShot(eyeHitClip, eyeHitVolume);
        }

        if (eyes[2].damageable.TakeAllDamage() > 0) {
            animator.SetTrigger("bottomeye_hit");
            mainSource.PlayOneShot(eyeHitClip, eyeHitVolume);
        }

    }

    /// <summary>
    /// With no target every eye stops tracking; otherwise all eyes turn toward the target's
    /// transform.
    /// </summary>
    public void LookAtTarget() {
        if (currentTarget != null) {
            Transform target = currentTarget.target.transform;

            for (int i = 0; i < eyes.Length; i++) {
                eyes[i].LookAt(target);
            }
        }
        else {
            for (int i = 0; i < eyes.Length; i++) {
                eyes[i].lookAt.lookAt = false;
            }
        }
    }

    /// <summary>
    /// Called by the attack state each frame, so gibberish clips advance only while the boss is
    /// attacking.
    /// </summary>
    public void PlayGibberish() {
        gibberishPlayer.Update();
    }

    /// <summary>
    /// Called once per frame from the attack state. The doom wall and tentacle timers advance
    /// before the null-target return, so time without a target still counts and a strike can fire
    /// as soon as a target reappears. The egg timer advances only while a target exists.
    /// </summary>
    public void Attack() {

        timeSinceDoomWall += Time.deltaTime;
        timeSinceTentacleAttack += Time.deltaTime;

        if (currentTarget == null) {
            return;
        }

        //Doom Wall

        if (currentTarget.isVisible && timeSinceDoomWall >= timeTillDoomWall) {
            // Needs a visible target and at least 15 s since the last wall.
            doomWall.StartFromTopOfShield();
            timeSinceDoomWall = 0f;
        }

        //Tentacle attack

        if(timeSinceTentacleAttack > tentacleAttackDelay) {

            Vector3 targetPosition = currentTarget.target.targetTransform.position;
            // Looks up top blocks at the target's voxel; a strike happens only when the first
            // result's y is above 10.
            terrain.GetTopBlocks(terrain.WorldSpaceToWorldVoxel(targetPosition), 2, ref blocks);

            if(blocks.Count > 0) {

                if(blocks[0].y > 10) {

                    // A vine is chosen only if it has no active vines. When both are free, B wins
                    // because it is checked last. With neither free the timer is left running, so
                    // the next frame tries again.
                    VineAttack chosenVine = null;
                    if (vineAttackA.activeVines <= 0) {
                        chosenVine = vineAttackA;
                    }
                    if(vineAttackB.activeVines <= 0) {
                        chosenVine = vineAttackB;
                    }

                    if(chosenVine != null) {
                        timeSinceTentacleAttack = 0;
                        tentacleAttackDelay = UnityEngine.Random.Range(1f, 3f);
                        chosenVine.AttackPosition(targetPosition);
                    }
                }

            }

        }

        //Egg Drops

        timeSinceDroppedEgg += Time.deltaTime;

        // Drops pause while EnemyManager lists five or more poppers. The timer keeps growing
        // meanwhile, so a drop follows on the first frame the count falls below five.
        if (timeSinceDroppedEgg > timeTillDropEgg && EnemyManager.instance.poppers.Count < 5) {

            timeSinceDroppedEgg = 0;
            timeTillDropEgg = UnityEngine.Random.Range(5f, 10f);

            GameObject egg = ObjectPool.instance.GetObjectFromPool(eggType, eggDropPoint.position, true);

            float torqueAmount = 200;
            // Each torque axis gets a random value in -200 to 200, so every egg tumbles
            // differently. The downward force of 25 pushes it off the drop point.
            Vector3 torqueDir = new Vector3(UnityEngine.Random.Range(-torqueAmount, torqueAmount), UnityEngine.Random.Range(-torqueAmount, torqueAmount), UnityEngine.Random.Range(-torqueAmount, torqueAmount));
            Rigidbody eggBodyRB = egg.GetComponentInChildren<Rigidbody>();
            eggBodyRB.AddTorque(torqueDir);
            eggBodyRB.AddForce(Vector3.down * 25);
            

        }


    }

    /// <summary>
    /// Each Kill method kills one eye by index (0 top, 1 left, 2 bottom, matching the hit triggers
    /// in UpdateEyes) and plays the eye death sound.
    /// </summary>
    public void KillTopEye() {
        eyes[0].Die();
        eyes[0].target.targetActive = false;
        PlayEyeDie();
    }

    public void KillLeftEye() {
        eyes[1].Die();
        eyes[1].target.targetActive = false;
        PlayEyeDie();
    }

    public void KillBottomEye() {
        eyes[2].Die();
        eyes[2].target.targetActive = false;
        PlayEyeDie();
    }

    private void PlayEyeDie() {
        mainSource.PlayOneShot(eyeDieClip, eyeDieVolume);
    }

    /// <summary>
    /// Sums each eye's hit points truncated to int and counts negatives as zero; eyes at 500, -40
    /// and 120.7 give 500 + 0 + 120 = 620. A result of zero means every eye is at or below zero,
    /// which Update uses to start dying.
    /// </summary>
    public int GetTotalHitPointsLeft() {

        int val = 0;

        for (int i = 0; i < eyes.Length; i++) {
            int hp = (int) eyes[i].damageable.hitPoints;
            val += hp > 0 ? hp : 0;
        }

        return val;

    }

    /// <summary>
    /// Started by the die state. It stops the doom wall and plays the death sound. After 4.5 s it
    /// unlocks achievements, with extra ones when the saved nightmare or hardcore values are above
    /// zero. It then hides broken eye geometry, turns off vision, shows the death effect and
    /// changes skin rendering. After 3 s more it completes the quest and counts the kill. The 7.5 s
    /// total ends before the die state destroys the parent at 13 s.
    /// </summary>
    public IEnumerator DeathSequence() {

        doomWall.StopAttack();

        mainSource.PlayOneShot(dieClip, dieVolume);

        yield return new WaitForSeconds(4.5f);

		SteamAchievements.instance.SetAchievementUnlocked(Achievement.DEEPROOT_SAVIOR);
		if(SaveLoad.instance.GetInt("nightmare_mode") > 0) {
			SteamAchievements.instance.SetAchievementUnlocked(Achievement.VITALORS_SAVIOR);
		}
		if(SaveLoad.instance.GetInt("hardcore_mode") > 0) {
			SteamAchievements.instance.SetAchievementUnlocked(Achievement.HARDCORE);
		}

        for(int i=0;i<eyes.Length;i++) {
            eyes[i].destroyedGeo.SetActive(false);
        }

        vision.enabled = false;

        deathEffect.SetActive(true);

        // Keeps the skinned mesh animating even when its bounds leave the camera view.
        skinMesh.updateWhenOffscreen = true;
        skinMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        yield return new WaitForSeconds(3);

        QuestManager.instance.CompleteQuest(Quest.KILL_THE_PRIME_TORMENT);
		ArgonMain.instance.enemiesKilled++;
	}
	
	
}
