/*
 * Gives a wasp projectile its sounds and its life in the swarm. It buzzes at random pitch and
 * volume every 4 to 10 seconds. On impact it disables its projectile movers and joins the swarm's
 * flock. On death it leaves the swarm, shows its effect, hides its mesh, damages enemies and
 * returns to the pool after 2 s, and ResetPoolState restores what impact and death switched off.
 */
using UnityEngine;
using System.Collections;

public class SwarmWasp : MonoBehaviour
{
    public Transform wingJoint;
    private BaseProjectile baseProjectile;
    private LineProjectile lineProjectile;

    [HideInInspector]
    public SwarmAI swarm;

    public GameObject deathEffect;
    public SkinnedMeshRenderer mesh;

    [Header("Wasp Audio")]
    public AudioClip deathClip;
    public AudioClip[] randClips;

    private AudioSource source;
    private float timeTillRandClip;
    public float deathVol = 1f;

    private Damage damage;

    private void Awake()
    {
        baseProjectile = GetComponent<BaseProjectile>();
        lineProjectile = GetComponent<LineProjectile>();
        source = SoundUtils.AddAudioSource(gameObject, true);

        // Only the type is set here; the amount is taken from the swarm at death.
        damage.type = DamageType.ACID;
    }

    private void Update()
    {
        timeTillRandClip -= Time.deltaTime;
        if (timeTillRandClip <= 0)
        {
            // The timer starts at 0, so the first clip plays on the first frame.
            source.pitch = Random.Range(.4f, 3f);
            source.PlayOneShot(randClips[Random.Range(0, randClips.Length)], Random.Range(0.2f, 0.6f));
            timeTillRandClip = Random.Range(4f, 10f);
        }
    }

    public void OnImpact()
    {
        // Turning both components off stops their movement, leaving the wasp to the flock.
        baseProjectile.enabled = false;
        lineProjectile.enabled = false;
        swarm.flock.AddActor(transform);
    }

    public void OnDie()
    {
        StartCoroutine(Dead());
    }

    IEnumerator Dead()
    {
        source.PlayOneShot(deathClip, deathVol);

        swarm.RemoveWasp(this);
        deathEffect.SetActive(true);
        mesh.enabled = false;

        // Reading the amount at death picks up the swarm's current level-based damage.
        damage.amount = swarm.damageAmount;
        DamageManager.instance.DamageEnemies(transform.position, damage, 8, false);

        // The 2 s wait gives the death sound and effect time to play before pooling.
        yield return new WaitForSeconds(2f);
        ObjectPool.instance.AddObjectToPool(PooledType.SWARM_WASP, gameObject);
    }

    public void ResetPoolState()
    {
        baseProjectile.enabled = true;
        lineProjectile.enabled = true;
        deathEffect.SetActive(false);
        mesh.enabled = true;
    }
}
