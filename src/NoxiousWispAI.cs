/*
 * Drives a noxious wisp. Start gathers its components, sets up a one-shot source and a looping
 * ambient sound, builds an Idle, Patrol and Attack state machine, and spawns a grid of
 * area-of-effect clouds. Each frame it checks for death, refreshes the closest visible target,
 * moves the clouds and ticks the current state. The clouds live under a separate root, so
 * enabling, disabling and death handle them explicitly. The states decide when the clouds are on
 * through CloudsOn and CloudsOff.
 */
using UnityEngine;
using radium;
using System.Collections;
using System.Collections.Generic;

public class NoxiousWispAI : MonoBehaviour 
{
    public GameObject cubeFlock;

    [Header("Clouds That Surround Wisp")]
    public GameObject noxiousCloudPrefab;

    /// <summary>
    /// A cloud keeps a fixed offset from the wisp and glides at 10 units per second toward a
    /// resting point on the terrain top under that offset, recomputed every 1.5 seconds.
    /// </summary>
    class NoxiousCloud {
        public GameObject gameObject;
        public Transform target;
        public Vector3 localOffset;
        public Vector3 targetPosition;

        public float timeSinceUpdate;

        AreaOfEffect areaOfEffect;

        public NoxiousCloud (GameObject obj, Vector3 loc, Transform t) {
            gameObject = obj;
            target = t;
            localOffset = loc;
            // A random start from 0 to 3 seconds staggers the terrain lookups so the clouds don't
            // all query on one frame; any cloud starting past 1.5 updates on its first frame.
            timeSinceUpdate = Random.Range(0f, 3f);
            areaOfEffect = obj.GetComponent<AreaOfEffect>();
        }

        public void TurnOn() {
            areaOfEffect.enabled = true;
            gameObject.SetActive(true);
            gameObject.BroadcastMessage("TurnOn");
            // Placing it directly at its offset avoids a glide from wherever it was left.
            gameObject.transform.position = target.position + localOffset;
        }

        public void TurnOff() {
            areaOfEffect.enabled = false;
            // The object stays active; only the effect is disabled and the object and its children
            // are told to turn off.
            gameObject.BroadcastMessage("TurnOff");
        }

        float SMOOTH_SPEED = 10f;
        float UPDATE_FREQ = 1.5f;

        public void Update (bool force, TerrainManager terrain) {
            gameObject.transform.position = Vector3.MoveTowards(
                gameObject.transform.position, 
                targetPosition, 
                Time.deltaTime * SMOOTH_SPEED);

            timeSinceUpdate += Time.deltaTime;
            if(!force && timeSinceUpdate < UPDATE_FREQ) {
                return;
            }
            timeSinceUpdate = 0;
            IntVec3 woldVoxel = terrain.WorldSpaceToWorldVoxel(target.position + localOffset);
            bool hitFloor;
            IntVec3 topOfUnder = terrain.FindClosestTopBlock(woldVoxel, 10, out hitFloor);
            targetPosition =  terrain.WorldVoxelToWorldSpace(topOfUnder);
        }
    }

    TerrainManager terrain;
    Transform PREFABS;

    List<NoxiousCloud> clouds = new List<NoxiousCloud>();
    float cloudSpacing = 3f;
    int cloudsAlongWidth = 2;

    [Header("Audio")]
    public AudioClip dieClip;
    float dieVol = 1f;
    private AudioSource source;
    public AudioClip ambientLoopClip;
    [HideInInspector]
    public AudioLoopFader loopFader;

    void Start() {
        terrain = TerrainManager.instance;

        damageable = GetComponent<Damageable>();
        vision = GetComponent<AIVision>();

        source = SoundUtils.AddAudioSource (gameObject, true);
        loopFader = SoundUtils.AddLoopFader(gameObject, ambientLoopClip, true, 1, 3);

        loopFader.maxVolume = 1f;
        loopFader.loopingSource.maxDistance = 45f;

        voxelMovement = GetComponent<VoxelMovement>();

        stateMachine = new StateMachine(this);
        stateMachine.AddState(new NoxiousWispIdle());
        stateMachine.AddState(new NoxiousWispPatrol());
        stateMachine.AddState(new NoxiousWispAttack());

        InstantiateCloudsInGrid();
    }

    void InstantiateCloudsInGrid() {
        // A root object named PREFABS must exist, or reading transform on the null result throws.
        PREFABS = GameObject.Find("/PREFABS").transform;
        // With cloudsAlongWidth 2 and spacing 3, i and j run from -2 to 2, giving 25 clouds at
        // offsets from -6 to 6 on x and z.
        for (int i = -cloudsAlongWidth; i <= cloudsAlongWidth; ++i) {
            for (int j = -cloudsAlongWidth; j <= cloudsAlongWidth; ++j) {
                Vector3 newPos = new Vector3(i, 0, j) * cloudSpacing;
                GameObject newCloud = (GameObject)GameObject.Instantiate(noxiousCloudPrefab);
                newCloud.transform.parent = PREFABS;
                NoxiousCloud newNC = new NoxiousCloud(newCloud, newPos, transform);
                clouds.Add(newNC);
            }
        }
    }

    void OnDisable() {
        // Clearing the flag lets the next CloudsOn run in full after re-enabling.
        cloudsOn = false;
        for(int i = 0; i < clouds.Count; ++i) {
            clouds[i].TurnOff();
        }
        for(int i = 0; i < clouds.Count; ++i) {
            clouds[i].gameObject.SetActive(false);
        }
    }

    void OnEnable() {
        // On the first enable this list is still empty, since Start runs after OnEnable; later
        // enables reactivate the clouds but leave them off until a state calls CloudsOn.
        for (int i = 0; i < clouds.Count; ++i) {
            clouds[i].gameObject.SetActive(true);
        }
        for(int i = 0; i < clouds.Count; ++i) {
            clouds[i].TurnOff();
        }
    }

    Damageable damageable;
    AIVision vision;
    [HideInInspector]
    public PotentialTarget currentTarget;
    [HideInInspector]
    public VoxelMovement voxelMovement;

    void Update() {
        if (!died && damageable.hitPoints <= 0) {
            // Die sets died before its first yield, so UpdateAlive below already stops in this
            // same frame.
            StartCoroutine(Die());
        }
        UpdateAlive();
    }

    bool died = false;

    void UpdateAlive() {
        if (died) {
            return;
        }

        currentTarget = vision.GetClosestActiveTarget();

        UpdateClouds(false);
        stateMachine.Update();
    }

    void UpdateClouds(bool force) {
        foreach (NoxiousCloud cloud in clouds) {
            cloud.Update(force, terrain);
        }
    }

    bool cloudsOn;

    public void CloudsOn() {
        // The flag makes repeated calls do nothing; the forced update sets each cloud's target
        // point before TurnOn places it.
        if(cloudsOn) {
            return;
        }
        cloudsOn = true;
        UpdateClouds(true);
        for (int i = 0; i < clouds.Count; ++i) {
            clouds[i].TurnOn();
        }
    }

    public void CloudsOff() {
        if (!cloudsOn) {
            return;
        }
        cloudsOn = false;
        for(int i = 0; i < clouds.Count; ++i) {
            clouds[i].TurnOff();
        }
    }

    IEnumerator Die() {
        died = true;
        cubeFlock.GetComponent<Flock>().DeleteAllActors();
        cubeFlock.SetActive(false);

        loopFader.play = false;
        source.PlayOneShot(dieClip, dieVol);

        voxelMovement.moveToTarget = false;
        CloudsOff();

        gameObject.BroadcastMessage("TurnOff");

        GetComponent<SprayLoot>().TriggerLoot();

        yield return new WaitForSeconds(7);

        for(int i = 0; i < clouds.Count; ++i) {
            Destroy(clouds[i].gameObject);
        }

        Destroy(gameObject.transform.parent.gameObject);
    }

    StateMachine stateMachine;
}
