/*
 * Moves a fired projectile along a gravity arc by hand each physics step instead of through the
 * physics engine. Awake builds the raycast layer mask once, Fire sets the launch velocity toward
 * the target, and FixedUpdate casts ahead over the distance the step will cover before moving. A
 * hit is handed to BaseProjectile.Impact, and once BaseProjectile reports impacted, or before it
 * reports fired, FixedUpdate does nothing.
 */
using UnityEngine;

public class GravityProjectile : MonoBehaviour, IProjectile
{
    [Header("Basic Settings")]
    public BaseProjectile baseProjectile;

    [Header("Override HitMask (uses layer mask default)")]
    public bool useOverrideMask;
    public LayerMask overrideHitMask;
    public Collider colliderToIgnore;
    /// <summary>
    /// Bitmask of the layers the forward cast may hit, fixed in Awake.
    /// </summary>
    private int hitMask;

    private TotalRayCastHit hit;
    private TerrainManager terrain;
    private Rigidbody body;
    private Vector3 velocity;
    private Vector3 gravityVec;

    public float speed = 20f;
    private float gravity = 13f;

    //Set up layers and object stuff
    private void Awake()
    {
        terrain = TerrainManager.instance;

        //Physics
        gravityVec.Set(0f, -gravity, 0f);

        //Layer masking - determines which layers this raycasts hits
        if (useOverrideMask)
        {
            hitMask = overrideHitMask;
        }
        else
        {
            hitMask = 0;
            // Sets bit i for every layer this object's layer collides with in the physics
            // settings, so if it collides only with layers 0 and 8 the mask is 1 | 256 = 257.
            for (int i = 0; i < 32; i++)
            {
                if (!Physics.GetIgnoreLayerCollision(gameObject.layer, i))
                {
                    hitMask = hitMask | (1 << i);
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (baseProjectile.impacted)
        {
            return;
        }
        if (!baseProjectile.fired)
        {
            return;
        }

        //Update projectile direction/velocity
        if (terrain.TotalRayCast(transform.position, velocity.normalized, velocity.magnitude * Time.fixedDeltaTime, out hit, hitMask))
        {
            // A voxel hit (touchedPhysx false) always impacts; a physics hit on colliderToIgnore
            // is passed over and the projectile keeps moving.
            if (!hit.touchedPhysx || hit.physxHit.collider != colliderToIgnore)
            {
                // The struck rigidbody is passed only for physics hits; voxel hits pass null.
                baseProjectile.Impact(hit.point, hit.normal, false, hit.useVoxelRay ? null : hit.physxHit.collider.attachedRigidbody);
                return;
            }
        }

        // Velocity is updated before position, so gravity already affects this step's move.
        velocity +=  gravityVec * Time.fixedDeltaTime;
        transform.position += velocity * Time.fixedDeltaTime;
        transform.rotation = Quaternion.LookRotation(velocity, Vector3.up);
    }

    public void Fire(Vector3 origin, Vector3 targetPos, Transform target, Vector3 inSpread, bool autoTrajectory)
    {
        baseProjectile.Fire(origin, targetPos, target, inSpread, autoTrajectory);
        transform.position = origin;

        // Caps the aim point at range along the same line, so a target 150 units away with range
        // 100 is aimed at the point 100 units out.
        Vector3 spreadPos = origin + Vector3.ClampMagnitude(targetPos - origin, baseProjectile.range);
        velocity = TrajectoryCalculator.CalcLaunchVelocity(origin, spreadPos, gravity, speed);
        velocity += inSpread;
    }
    public void ResetPoolState()
    {
        // Clears the ignored collider so a reused pooled instance does not carry over the previous
        // shooter's collider.
        colliderToIgnore = null;
    }
}
