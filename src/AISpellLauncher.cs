/*
 * Fires pooled projectiles from an enemy at a target, paced by a timer and tied to an attack
 * animation. While firing is true, Update calls FireOneShot once timePerShot seconds have passed.
 * FireOneShot only sets the animator trigger and plays a sound. The projectile leaves when the
 * animation calls TriggerProjectile, which aims at the targetPos and targetObj fields, so the
 * caller must set those first. FireAtTarget skips the animation and shoots straight at the given
 * transform. The AudioSource is added in Start only when playAttackSound is already set.
 */
using UnityEngine;

/// <summary>
/// Shoot a projectile from the enemy at the target.
/// </summary>
public class AISpellLauncher : MonoBehaviour {
    public enum ShotType { STRAIGHT, GRAVITY, LightningBolt }
    public enum AISpellsEnum { Fireball, LightningBolt}
    public bool firing;
    public Vector3 targetPos;
    public Transform targetObj;
    public float spreadFactor = 0.1f;
    public PooledType type;
    public float timePerShot = 1.0f;
    public GameObject origin;
    public Animator animator;
    public bool fireAnimTrigger = true;
    public string attackTrigger = "attack";

    [Header("Attack Sounds")]
    public float maxDistance = 80f;
    public bool playAttackSound;
    public float attackVolume = 1.0f;
    public AudioClip[] attackClips;
    private AudioSource source;

    private float timeSinceFired;
    private Vector3 spread;

    private ObjectPool pool;

    // Use this for initialization
    void Start () {
		pool = ObjectPool.instance;

        if (playAttackSound)
        {
            source = gameObject.AddComponent<AudioSource>();

            source.maxDistance = maxDistance;
            source.rolloffMode = AudioRolloffMode.Linear;
            source.spatialBlend = 1f;
            source.volume = 1f;
        }
    }

	void Update() {
        timeSinceFired += Time.deltaTime;

		// The timer keeps counting while firing is false, so the first shot after firing turns on
		// can come at once. The test is strictly greater: with timePerShot 1.0, a shot fires on
		// the first frame after a full second has built up.
		if (firing && timeSinceFired > timePerShot) {
			FireOneShot ();
		}
	}

	public void FireOneShot ()
	{
        timeSinceFired = 0;
        animator.SetTrigger(attackTrigger);
        if (playAttackSound)
        {
            source.PlayOneShot(attackClips[Random.Range(0, attackClips.Length)], attackVolume);
        }
    }

    /// <summary>
    /// The animation system calls this function instead.
    /// </summary>
    public void TriggerProjectile()
    {
        GameObject projectile = pool.GetObjectFromPool(type);

        // Each axis gets its own random offset in [-spreadFactor, spreadFactor], for example up to
        // ±0.1 per axis by default. The same spread goes to every IProjectile on the pooled
        // object.
        spread.x = Random.Range(-spreadFactor, spreadFactor);
        spread.y = Random.Range(-spreadFactor, spreadFactor);
        spread.z = Random.Range(-spreadFactor, spreadFactor);

        IProjectile[] projectiles = projectile.GetComponents<IProjectile>();

        foreach (IProjectile p in projectiles)
        {
            p.Fire(origin.transform.position, targetPos, targetObj, spread, true);
        }
    }

    public void FireAtTarget(Transform target)
    {
        if (playAttackSound)
        {
            source.PlayOneShot(attackClips[Random.Range(0, attackClips.Length)], attackVolume);
        }

        GameObject projectile = pool.GetObjectFromPool(type);

        spread.x = Random.Range(-spreadFactor, spreadFactor);
        spread.y = Random.Range(-spreadFactor, spreadFactor);
        spread.z = Random.Range(-spreadFactor, spreadFactor);

        IProjectile[] projectiles = projectile.GetComponents<IProjectile>();

        foreach (IProjectile p in projectiles)
        {
            p.Fire(origin.transform.position, target.position, target, spread, true);
        }
    }
}
