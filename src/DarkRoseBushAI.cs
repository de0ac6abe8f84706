/*
 * Spawns a cluster of up to nine rose objects on nearby terrain top blocks at Start. While a
 * target is visible, it damages players who come within one unit of an intact rose, at most once
 * per half second. Each Update first asks AIVision for the closest active target; without one it
 * neither attacks nor checks for removal. SetupBushes turns jittered grid positions into voxels,
 * snaps them to the closest top block and skips duplicates, and SpawnRose parents each rose under
 * this object and cycles through the mesh array. Once every rose's GameObject is gone, the
 * component removes itself and leaves its GameObject in place.
 */
using UnityEngine;
using System.Collections.Generic;
using radium;

public class DarkRoseBushAI : MonoBehaviour
{
    public GameObject roseBushPrefab;

    public Mesh[] meshes;

    [Header("AI Vision")]
    public AIVision vision;

    private PotentialTarget target;

    [Header("Attack Properties")]
    public Damage damage;
    public Transform attackParticles;
    public AudioClip attackClip;
    private ParticleSystem attackDust;
    private AudioSource source;
    private float attackVol = 0.5f;

    /// <summary>
    /// Pairs a spawned rose with its AutoDestructable and the voxel it stands on; the voxel is used
    /// for the duplicate check during setup.
    /// </summary>
    private class DarkRose
    {
        public GameObject gameObject;
        public AutoDestructable destructable;
        public IntVec3 homeBlock;
    }
    List<DarkRose> roses = new List<DarkRose>();

    private float timeSinceAttack;
    /// <summary>
    /// timeSinceAttack keeps growing while no rose is touched, so the next touch after a quiet
    /// spell fires at once.
    /// </summary>
    private float timeBetweenAttacks = 0.5f;

    void Awake()
    {
        source = SoundUtils.AddAudioSource(gameObject,true);

        attackDust = attackParticles.GetComponent<ParticleSystem>();
    }

    void Start()
    {
        SetupBushes();
    }

    void Update()
    {
        target = vision.GetClosestActiveTarget();
        if (target == null)
            return;
        Attack();

        DestroyBush();
    }

    private void Attack()
    {
        timeSinceAttack += Time.deltaTime;
        if (timeSinceAttack < timeBetweenAttacks)
            return;

        Vector3 targetPosition = target.target.targetTransform.position;
        for (int i = 0; i < roses.Count; i++)
        {
            // Skips roses whose object has been destroyed (Unity treats it as null) or whose
            // AutoDestructable reports destroyed.
            if (roses[i].gameObject == null || roses[i].destructable.destroyed) 
                continue;

            // The distance is measured to a point one unit above the rose's base.
            Vector3 rosePosition = roses[i].gameObject.transform.position + Vector3.up;
            float dist = Vector3.Distance(targetPosition, rosePosition);
            if (dist > 1f) continue;

            // we've hit a rose!
            timeSinceAttack = 0f;
            source.pitch = Random.Range(0.5f, 2.0f);
            source.PlayOneShot(attackClip,attackVol);
            attackParticles.position = rosePosition;
            // The single particle system is moved to the rose that was touched, so each attack
            // shows one burst.
            attackDust.Emit(150);

            // Damage goes through DamageManager at the rose position, not straight to the target
            // that was tested.
            DamageManager.instance.DamagePlayers(rosePosition, damage, 2f, false);

            // Only the first rose in range triggers; later roses wait for the next cooldown.
            break;
        }
    }

    private void DestroyBush()
    {
        bool allDestroyed = true;
        for(int i = 0; i < roses.Count; i++)
        {
            if (roses[i].gameObject != null)
            {
                allDestroyed = false;
                break;
            }
        }
        
        if(allDestroyed)
        {
            // Destroys only this component; the GameObject stays in the scene.
            Object.Destroy(this);
        }
    }

    private void SetupBushes()
    {
        TerrainManager terrain = TerrainManager.instance;

        int checkRange = 1;
        int spawnRange = 1;
        float roseDist = 1.25f;
        
        for (int dx = -spawnRange; dx <= spawnRange; dx++)
        {
            for (int dz = -spawnRange; dz <= spawnRange; dz++)
            {
                // The integer Random.Range excludes its upper bound, so each jitter is -1 or 0.
                // For example, dx = 1 with randX = -1 gives an x offset of 0.
                int randX = Random.Range(-checkRange, checkRange);
                int randZ = Random.Range(-checkRange, checkRange);

                Vector3 spawnPos = transform.position + new Vector3(dx + randX, 0f, dz + randZ) * roseDist;

                IntVec3 rosePos = terrain.WorldSpaceToWorldVoxel(spawnPos);
                bool success;
                // Searches within 6 for the closest top block; grid cells where the search fails
                // get no rose.
                rosePos = terrain.FindClosestTopBlock(rosePos, 6, out success);
                if (!success) continue;

                // check for other roses
                bool skip = false;
                // Two grid cells can snap to the same top block, for example dx = 0 with jitter 0
                // and dx = 1 with jitter -1, so a block already used is skipped.
                for (int i = 0; i < roses.Count; i++)
                {
                    if (roses[i].homeBlock == rosePos)
                    {
                        skip = true;
                    }
                }
                if (skip) continue;

                spawnPos = terrain.WorldVoxelToWorldSpace(rosePos);
                // Raises the spawn point by half a voxel above the voxel's world position.
                spawnPos.y += terrain.voxelSize * 0.5f;

                SpawnRose(spawnPos, rosePos);
            }
        }
    }

    public void SpawnRose(Vector3 position, IntVec3 homeVox)
    {
        GameObject roseObject = Instantiate(roseBushPrefab, position, Quaternion.identity) as GameObject;
        roseObject.transform.parent = transform;
        // Meshes repeat in turn: with three meshes, roses 0, 1, 2, 3 get meshes 0, 1, 2, 0. The
        // array must be non-empty, or the modulo throws.
        roseObject.GetComponent<MeshFilter>().mesh = meshes[roses.Count % meshes.Length];
        roseObject.SetActive(true);

        DarkRose rose = new DarkRose();
        rose.gameObject = roseObject;
        rose.destructable = roseObject.GetComponent<AutoDestructable>();
        rose.homeBlock = homeVox;

        roses.Add(rose);
    }
}
