using UnityEngine;

/// <summary>
/// Shoot a projectile from the enemy at the target.
/// </summary>
public class AIProjectileLauncher : MonoBehaviour {
	public PooledType type;
	public Transform origin;
	private Vector3 spread;
	public float spreadFactor = 0.1f;
    public Collider colliderToIgnore;

    private ObjectPool pool;

    // Use this for initialization
    void Start () {
		pool = ObjectPool.instance;
	}

	/// <summary>
	/// Fire this projectiles at the target, using its position.
	/// </summary>
	/// <param name="target">Target.</param>
	public void FireAtTarget(Transform target) {
        if (target == null)
            return;

        // Each axis gets an independent offset in [-spreadFactor, spreadFactor], so a spreadFactor
        // of 0.1 gives at most 0.1 per axis.
        spread.x = Random.Range(-spreadFactor, spreadFactor);
        spread.y = Random.Range(-spreadFactor, spreadFactor);
        spread.z = Random.Range(-spreadFactor, spreadFactor);

        var projectile = pool.GetObjectFromPool(type);
		var projectiles = projectile.GetComponents<IProjectile>();

		// Every IProjectile component on the pooled object is fired, so a projectile carrying
		// several of them gets one Fire call for each.
		foreach (IProjectile p in projectiles) {
			p.Fire (origin.position, target.position, target, spread, true);
		}
        // colliderToIgnore is set after Fire, so nothing inside Fire itself sees the new value.
        var lineProjectile = projectile.GetComponent<LineProjectile>();
        if (lineProjectile != null)
            lineProjectile.colliderToIgnore = colliderToIgnore;

        var gravityProjectile = projectile.GetComponent<GravityProjectile>();
        if (gravityProjectile != null)
            gravityProjectile.colliderToIgnore = colliderToIgnore;
    }
}
