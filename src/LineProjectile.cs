/*
 * Flies a projectile in a straight line at constant speed, optionally turning toward a target
 * transform and optionally corkscrewing around its line of travel. Each physics step first casts
 * ahead for a hit and hands it to BaseProjectile.Impact, then applies homing, then moves either
 * along the spiral or straight along its facing. The spiral tracks an unoffset axis point that
 * advances along the facing, and the drawn position is that point plus a sine/cosine offset whose
 * radius grows over time. Fire sets the heading, picks random spiral settings and stores the
 * target, and coming within homingDistOverride of the target switches the spiral off for the rest
 * of the flight.
 */
using UnityEngine;

public class LineProjectile : MonoBehaviour, IProjectile
{
    [Header("Basic Settings")]
    public BaseProjectile baseProjectile;
    /// <summary>
    /// Once set it stays true until Fire clears it, and Fire only clears it when spiralPath is on.
    /// </summary>
    private bool overrideSpiral;

    private float frequency,
        increaseMagSpeed,
        magnitude;

    /// <summary>
    /// spiralAxisPos is the spiral's centre line; keeping it apart from transform.position stops
    /// the sideways offsets from adding up step after step.
    /// </summary>
    private Vector3 upAxis, sideAxis, spiralAxisPos;
    [HideInInspector] public Transform targetObj;

    [Header("Override HitMask (uses layer mask default)")]
    public bool useOverrideMask;
    public LayerMask overrideHitMask;
    public Collider colliderToIgnore;
    private int hitMask;

    private TotalRayCastHit hit;
    private TerrainManager terrain;

    public float speed = 20f;

    [Header("Spiral Behavior")]
    public bool spiralPath = true;
    public float homingDistOverride = 10f;
    public float minFrequency = 10f;
    public float maxFrequency = 20f;
    public float minMagnitudeSpeed = 1f;
    public float maxMagnitudeSpeed = 2f;
    public float maxMagnitude = 4f;

    [Header("Homing Behavior")]
    public bool homeOnTarget = true;
    public float maxHomingDelta = 100f;

    //Set up layers and object stuff
    private void Awake()
    {
        terrain = TerrainManager.instance;

        //Layer masking - determines which layers this raycasts hits
        if (useOverrideMask)
        {
            hitMask = overrideHitMask;
        }
        else
        {
            hitMask = 0;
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
        if (terrain.TotalRayCast(transform.position, transform.forward, speed * Time.fixedDeltaTime, out hit, hitMask))
        {
            if (!hit.touchedPhysx || hit.physxHit.collider != colliderToIgnore)
            {
                baseProjectile.Impact(hit.point, hit.normal, false, hit.useVoxelRay ? null : hit.physxHit.collider.attachedRigidbody);
                return;
            }
        }

        if (homeOnTarget && targetObj != null)
        {//Raw homing towards target
            var delta = targetObj.position - transform.position;
            // Turns only while the target is in the front hemisphere (positive dot); a target
            // behind leaves the heading unchanged.
            if (Vector3.Dot(delta.normalized, transform.forward) > 0)
            {
                var target = Quaternion.LookRotation(delta);
                float maxStep = maxHomingDelta * Time.fixedDeltaTime;
                // Caps the turn per step: 100 degrees per second at a 0.02 s step allows 2
                // degrees.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, target, maxStep);
            }

            //Spiral only works if we are homing
            if (spiralPath && delta.magnitude < homingDistOverride)
            {
                // Inside homingDistOverride (default 10) the spiral is dropped, so the last
                // stretch is a straight line toward the target.
                overrideSpiral = true;
            }
        }

        if (spiralPath && !overrideSpiral)
        {//Make it relatively a hyperbolic pattern - downward spiral
            // The radius grows by increaseMagSpeed per second up to maxMagnitude, so at 1.5 per
            // second it reaches 4 after about 2.7 s.
            magnitude += increaseMagSpeed * Time.fixedDeltaTime;
            magnitude = Mathf.Min(magnitude, maxMagnitude);

            //Forward
            spiralAxisPos += transform.forward * Time.fixedDeltaTime * speed;
            // Snapping back to the axis point before adding the offset makes the offset absolute
            // rather than cumulative.
            transform.position = spiralAxisPos;

            // The phase comes from the global clock, not time since firing, and upAxis and
            // sideAxis stay as set in Fire even while homing turns the projectile.
            transform.position += upAxis * Mathf.Sin(Time.time * frequency) * magnitude;
            transform.position += sideAxis * Mathf.Cos(Time.time * frequency) * magnitude;
        }
        else
        {//Relatively a focused line
            // Adds to the current position, so on leaving spiral mode the last sideways offset is
            // kept and flight continues from there.
            transform.position += transform.forward * speed * Time.fixedDeltaTime;
        }
    }

    public void Fire(Vector3 origin, Vector3 targetPos, Transform target, Vector3 inSpread, bool autoTrajectory)
    {
        baseProjectile.Fire(origin, targetPos, target, inSpread, autoTrajectory);
        transform.position = origin;

        // Spread is added to a unit direction and renormalised, so a spread of (0.1, 0, 0) on a
        // forward shot tilts it by about 5.7 degrees.
        Vector3 fireDir = ((targetPos - origin).normalized + inSpread).normalized;
        transform.rotation = Quaternion.LookRotation(fireDir);

        //Spiral
        if (spiralPath)
        {
            spiralAxisPos = origin;
            upAxis = transform.up;
            // The integer range gives 0 to 99, so values 51 to 99 pick +right and the rest pick
            // −right.
            sideAxis = Random.Range(0, 100) > 50 ? transform.right : transform.right * -1;
            magnitude = 0f;
            overrideSpiral = false;

            // Frequency multiplies Time.time inside Sin and Cos, so it acts as radians per second.
            frequency = Random.Range(minFrequency, maxFrequency);
            increaseMagSpeed = Random.Range(minMagnitudeSpeed, maxMagnitudeSpeed);
        }

        //Homing
        targetObj = target;
    }
    public void ResetPoolState()
    {
        // Clears the ignored collider before pooled reuse.
        colliderToIgnore = null;
    }
}
