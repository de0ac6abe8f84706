/*
 * Spawns two to four DarkSpike objects, hangs them at ceiling voxels taken from GetUnderBlocks,
 * and triggers them one at a time. Each frame SearchForAttack first drops a spike whose hit points
 * have reached zero, at most one per half second. Then, if a target is visible and the attack
 * cooldown has passed, it drops the first unused spike that has the target within 30 degrees of
 * straight below it. Once every spike has been triggered the component destroys itself, while the
 * spikes, parented under the scene's PREFABS object, finish their own sequences.
 */
using UnityEngine;
using System.Collections.Generic;
using radium;

public class DarkSpikes : MonoBehaviour
{
    public GameObject spikePrefab;

    public AIVision vision;

    private PotentialTarget target;

    /// <summary>
    /// Public counters driven by SearchForAttack; timeBetweenAttacks is rerolled on every Attack.
    /// </summary>
    public float timeSinceAttack;
    public float timeSinceDestroyed;

    public float timeBetweenAttacks = 3f;
    public float timeBetweenDestroyed = 0.5f;

    private List<DarkSpike> spikes = new List<DarkSpike>();

    private TerrainManager terrain;
    private Transform PREFABS;

    private List<IntVec3> underBlocks = new List<IntVec3>();
    private List<IntVec3> blocks = new List<IntVec3>();

    void Awake()
    {
        terrain = TerrainManager.instance;
        // Needs a root object named PREFABS in the scene, or the .transform access throws.
        PREFABS = GameObject.Find("/PREFABS").transform;
    }

    void Start()
    {
        SetupSpikes();
    }

    void Update()
    {
        SearchForAttack();

        CleanupSpikes();
    }

    private void SearchForAttack()
    {
        timeSinceDestroyed += Time.deltaTime;

        if(timeSinceDestroyed >= timeBetweenDestroyed)
        {
            for (int i = 0; i < spikes.Count; i++)
            {
                // Drops of damaged spikes need no visible target and use their own half-second
                // timer.
                if (spikes[i].attacked == true) continue;

                if (spikes[i].damageable.hitPoints <= 0)
                {
                    timeSinceDestroyed = 0f;
                    Attack(i);
                    break;
                }
            }
        }

        target = vision.GetClosestActiveTarget();
        if (target == null) return;

        // The attack cooldown advances only while a target is visible.
        timeSinceAttack += Time.deltaTime;
        if (timeSinceAttack < timeBetweenAttacks) return;

        for(int i = 0; i < spikes.Count; i++)
        {
            if (spikes[i].attacked == true) continue;

            Vector3 dir = (target.target.targetTransform.position - spikes[i].transform.position).normalized;
            // Below 30 degrees from straight down fires: a target 10 below and 5 to the side is
            // about 26.6 degrees off, so it triggers.
            float angle = Vector3.Angle(dir, Vector3.down);
            if(angle < 30f)
            {
                Attack(i);
                break;
            }
        }
    }

    private void CleanupSpikes()
    {
        bool allAttacked = true;
        for(int i = 0; i < spikes.Count; i++)
        {
            if (!spikes[i].attacked)
            {
                allAttacked = false;
                break;
            }
        }
        if (allAttacked)
        {
            Object.Destroy(this);
        }
    }

    private void SetupSpikes()
    {
        // The integer Random.Range excludes 5, giving 2, 3 or 4 spikes.
        int numSpikes = Random.Range(2, 5);
        for(int i = 0; i < numSpikes; i++)
        {
            GameObject spikeObj = Instantiate(spikePrefab) as GameObject;
            spikeObj.SetActive(true);
            DarkSpike spike = spikeObj.GetComponent<DarkSpike>();
            spikeObj.transform.parent = PREFABS;
            spikes.Add(spike);
        }
        IntVec3 originVoxel = terrain.WorldSpaceToWorldVoxel(transform.position);
        terrain.GetUnderBlocks(originVoxel, 10, ref underBlocks);
        for(int i = 0; i < underBlocks.Count; i++)
        {
            // Keeps every third spot: with 10 entries, indices 0, 3, 6 and 9 remain, which is 4
            // spots.
            if (i % 3 != 0) continue;
            blocks.Add(underBlocks[i]);
        }
        // Too few ceiling spots destroys the whole object, with the spikes already instantiated.
        if (blocks.Count < spikes.Count)
        {
            for (int i = 0; i < spikes.Count; i++) GameObject.Destroy(spikes[i].gameObject);
            GameObject.Destroy(gameObject);
            return;
        }

        float halfVoxel = terrain.data.voxelSize * 0.5f;
        // Moves each spike half a voxel along x and z and half a voxel down from the voxel's world
        // position.
        Vector3 centreOffset = new Vector3(halfVoxel, -halfVoxel, halfVoxel);
        for(int i = 0; i < spikes.Count; i++)
        {
            spikes[i].transform.position = terrain.WorldVoxelToWorldSpace(blocks[i]) + centreOffset;
            spikes[i].homeLocation = blocks[i];
        }
    }

    public void Attack(int idx)
    {
        timeSinceAttack = 0f;
        // Every drop, including one caused by damage, resets the cooldown and rerolls it to
        // between 1 and 3 seconds.
        timeBetweenAttacks = Random.Range(1f, 3f);
        spikes[idx].Attack();
    }
}
