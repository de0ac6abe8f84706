/*
 * Applies damage and optional terrain, heat, fire and push effects in a sphere around the object,
 * either once or every cooldown seconds while enabled. Update counts time and calls ApplyEffects
 * when the cooldown has passed. ApplyEffects deals damage through DamageManager, then may destroy
 * or bomb the voxel under the object, add heat, start a fire and push the player. Fire always
 * waits 0.2 seconds in a coroutine. Heat waits that long only when voxels are destroyed; otherwise
 * it is added at once.
 */
using UnityEngine;
using System.Collections;
using radium;

/// <summary>
/// Performs fixed damage/effects to targets within a sphere. Effects are Burn, Freeze or Damage.
/// </summary>
public class AreaOfEffect : MonoBehaviour {
    [Header("Hit points to deduct from target.")]
    public Damage damage; //To deduct from target.

    [Header("Radius of sphere to apply damage within.")]
    public float radius; //Radius of sphere to apply damage within

    public bool falloff;

    [Header("Uses Custom Layers Unless Specified")]
    public DamageReciever whoToDamage;
    public LayerMask layersToDamage;

    [Header("Time between damage")]
    public bool damageOnce;
    public float cooldown = 1.0f;
    private bool damageApplied;
    private float timeSinceDamaged;


    private DamageManager damageManager;
    private TerrainManager terrain;
    private FireManager fireManager;
    public float impulseMag = 2f;

    [Header("Destroy Voxel Terrain")]
    public bool doDestroyVoxels;
    public bool bombVoxels;
    public TerrainBombSize bombSize;

    public bool useForwardVector;
    public Vector3 normal;

    [Header("Heat Voxel Terrain")]
    public bool addHeat = true;
    public float heatAmount = 3;
    public int heatRadius = 3;

    [Header("Start Fire On Damage")]
    public bool doStartFire;
    public VoxelEffectType fireType;

    [Header("Push Player Rigidbody")]
    public bool pushPlayer;
    public bool pushPlayerSmall;

    // Use this for initialization
    void Start () {
        terrain = TerrainManager.instance;
        fireManager = FireManager.instance;
        damageManager = DamageManager.instance;
    }

    public void OnEnable()
    {
        // Starting above the cooldown makes the first Update after enabling apply effects at once,
        // rather than after one cooldown.
        timeSinceDamaged = cooldown + 1;
        damageApplied = false;
    }

    public void TurnOn()
    {
        enabled = true;
    }

    public void TurnOff()
    {
        enabled = false;
    }

    // Update is called once per frame
    void Update () {
        // With damageOnce, the single application per enable is final. OnEnable clears
        // damageApplied, so enabling again allows one more.
        if (damageOnce && (damageApplied))
        {
            return;
        }
        timeSinceDamaged += Time.deltaTime;
        if (timeSinceDamaged < cooldown)
        {
            return;
        }
        ApplyEffects();
    }

    void ApplyEffects()
    {
        damageApplied = true;
        timeSinceDamaged = 0;
        damageManager.ApplyDamage(whoToDamage, transform.position, layersToDamage, damage, radius, falloff);

        if (doDestroyVoxels)
        {
            if (useForwardVector)
            {
                normal = transform.forward;
            }
            // The voxel is found half a unit against normal from the object's position. For
            // example, with normal (0,0,1) at z = 5, the point converted is at z = 4.5.
            IntVec3 hitBlock = terrain.WorldSpaceToWorldVoxel(transform.position - normal * 0.5f);
            if (bombVoxels)
            {
                // The impulse passed on is normal scaled by impulseMag, which is 2 by default.
                terrain.BombTerrain(hitBlock, normal * impulseMag, bombSize);
            }
            else
            {
                terrain.DestroyBlock(hitBlock, normal * impulseMag, true);
            }
        }

        if (addHeat)
        {
            if (doDestroyVoxels)
            {
                StartCoroutine(AddHeat(transform.position));
            }
            else
            {
                HeatManager.instance.AddHeatToArea(transform.position, heatAmount, heatRadius);
            }
        }

        if (doStartFire)
        {
            StartCoroutine(StartFire(transform.position));
        }

        if (pushPlayer)
        {
            damageManager.PushPlayer(transform.position, radius, false);
        }
        else if (pushPlayerSmall)
        {
            damageManager.PushPlayer(transform.position, radius, true);
        }
    }

    IEnumerator AddHeat(Vector3 position)
    {
        yield return new WaitForSeconds(0.2f);
        HeatManager.instance.AddHeatToArea(position, heatAmount, heatRadius);
    }

    IEnumerator StartFire(Vector3 fireStartLocation)
    {
        yield return new WaitForSeconds(0.2f);
        fireManager.StartNewSystem(fireStartLocation, fireType);
    }
}
