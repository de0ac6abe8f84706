/*
 * Coordinates a group of wasps around a home point. Wasps join through AddWasp and leave through
 * RemoveWasp, which also start or stop the looping sound; the list is created in Start, so AddWasp
 * needs Start to have run. Each frame, once home is set, the closest target is taken only while
 * wasps remain. The idle, attack and reset states then tick, the wings are animated and damage is
 * checked.
 */
using UnityEngine;
using System.Collections.Generic;
using radium;

public class SwarmAI : MonoBehaviour
{
    [Header("Home Location")]
    public Transform home;
    /// <summary>
    /// Shared by every swarm; the states send a swarm to Reset beyond this distance from home.
    /// </summary>
    public static float MAX_DIST_FROM_HOME = 55f;

    public float wingMag = 0.15f;
    public float wingFreq = 25f;

    public VoxelMovement voxelMovement;
    public AIVision vision;

    [Header("Flocking")]
    public Flock flock;
    public List<SwarmWasp> wasps;
    private Vector3[] poses;
    private int numPoses = 5;

    [Header("Audio")]
    public AudioClip swarmLoop;
    private AudioLoopFader loopSource;

    private float timeSinceDamaged = 0;
    private float damageDelay = 1.0f;

    private float damageDistance = 3.5f;
    /// <summary>
    /// Squared once so the per-wasp check can compare sqrMagnitude without a square root: 3.5 gives
    /// 12.25.
    /// </summary>
    private float damageDistanceSq;
    public float damageAmount;

    [HideInInspector]
    public PotentialTarget currentTarget;
    [HideInInspector]
    public PotentialTarget targetToAttack;
    private StateMachine stateMachine;

    void Awake()
    {
        loopSource = SoundUtils.AddLoopFader(gameObject, swarmLoop, true, 0.5f, 0.25f);
        loopSource.loopingSource.maxDistance = 45.0f;
        loopSource.maxVolume = 0.5f;
        damageDistanceSq = damageDistance * damageDistance;
    }

    // Use this for initialization
    void Start ()
    {
        wasps = new List<SwarmWasp>();

        poses = new Vector3[numPoses];
        for (int i = 0; i < numPoses; i++)
            poses[i] = new Vector3();

        stateMachine = new StateMachine(this);
        stateMachine.AddState(new SwarmIdle());
        stateMachine.AddState(new SwarmAttack());
        stateMachine.AddState(new SwarmReset());
    }

    // Update is called once per frame
    void Update ()
    {
        if (home == null)
            return;

        if (wasps.Count <= 0)
        {
            currentTarget = null;
        }
        else
        {
            currentTarget = vision.GetClosestActiveTarget();
        }
               
        stateMachine.Update();
        UpdateWingAnimation();
        UpdateDamage();
    }

    void UpdateDamage()
    {
        timeSinceDamaged += Time.deltaTime;

        // At most one hit per damageDelay, and only against an active target.
        if (timeSinceDamaged < damageDelay || currentTarget == null || currentTarget.target.targetActive == false)
            return;
        
        Vector3 targetPos = currentTarget.target.transform.position;

        for (int i = 0; i < wasps.Count; i++)
        {
            float dist = (targetPos - wasps[i].transform.position).sqrMagnitude;
            // The first wasp in list order within range is killed through its Damageable and the
            // loop ends, so each pass kills at most one wasp.
            if (dist <= damageDistanceSq)
            {
                wasps[i].GetComponent<Damageable>().Kill();
                timeSinceDamaged = 0f;
                break;
            }
        }
    }

    void UpdateWingAnimation()
    {
        if (wasps.Count <= 0)
            return;

        for (int i = 0; i < numPoses; i++)
        {
            // Five sine offsets, each index shifting the phase by 25 radians. Wasp i uses pose i %
            // 5, so wasps 0, 5 and 10 flap in step.
            poses[i] = new Vector3(0f, Mathf.Sin((Time.time + (i + 0.2f)) * wingFreq) * wingMag, 0f);
        }

        for (int i = 0; i < wasps.Count; i++)
        {
            wasps[i].wingJoint.localPosition = poses[i % numPoses];
        }
    }

    public void AddWasp(SwarmWasp wasp)
    {
        wasp.swarm = this;
        wasps.Add(wasp);
        loopSource.play = true;
    }

    public void RemoveWasp(SwarmWasp wasp)
    {
        flock.RemoveActor(wasp.transform);
        wasps.Remove(wasp);
        loopSource.play = wasps.Count > 0;
    }

    public void ResetWasps()
    {
        voxelMovement.target = home.position;
        // Both the movement goal and the swarm itself jump to home before the flock positions are
        // reinitialised with 0.5.
        transform.position = home.position;

        flock.InitializeActorPositions(0.5f);
    }
}
