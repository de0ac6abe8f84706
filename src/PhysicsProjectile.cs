/*
 * Drives a projectile through its Rigidbody rather than by moving the transform. Fire either lobs
 * it with a computed arc when autoTrajectory is set and the body uses gravity, or aims it
 * straight; the launch velocity is applied only when it is not homing on a target. While homing,
 * FixedUpdate rewrites the velocity along the facing every step and turns the body toward the
 * target at a capped rate. Impact comes from a collision when explodeOnImpact is set, otherwise
 * just before BaseProjectile's timeout; it stops the body, disables the collider and forwards to
 * BaseProjectile, and ResetPoolState undoes this for reuse.
 */
using UnityEngine;

public class PhysicsProjectile : MonoBehaviour, IProjectile
{
    public BaseProjectile baseProjectile;

    [HideInInspector]
    public Transform targetObj;
    private Collider thisCollider;
    private Rigidbody thisBody;

    private bool impacted;
    private bool fired;

    private Vector3 hitNormal;
    private Vector3 hitPoint;
    private Vector3 spread;

    private float waterLevel;

    [Header("Basic Settings")]
    public float speed = 20f;
    public bool explodeOnImpact = true;
    public bool homeOnTarget = true;
    public float homingTorque = 10f;

    private void Awake()
    {
        thisCollider = GetComponent<Collider>();
        thisBody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        if (impacted) return;
        if (!fired) return;

        //"Explode" to do impact just before timing out
        if (!explodeOnImpact && baseProjectile.timeSinceFired + .1 > baseProjectile.timeOutTime)
        {
            Impact(transform.position, Vector3.up);
            return;
        }

        if (!homeOnTarget) return;
        if (targetObj == null) return;

        var delta = targetObj.position - transform.position;
        // A target behind returns before the velocity is set, so the body keeps its last velocity
        // and rotation.
        if (Vector3.Dot(delta.normalized, transform.forward) < 0)
            return;

        // Overwriting velocity every step holds the speed constant and replaces the effect of
        // gravity, and for a homing shot this is its only propulsion because Fire adds no force.
        thisBody.velocity = (transform.forward + spread).normalized * speed;

        // homingTorque is used as degrees per second: 10 at a 0.02 s step turns 0.2 degrees.
        float maxStep = homingTorque * Time.fixedDeltaTime;
        var target = Quaternion.LookRotation(delta);
        thisBody.MoveRotation(Quaternion.RotateTowards(transform.rotation, target, maxStep));
    }
    public void ResetPoolState()
    {
        impacted = false;
        fired = false;
        targetObj = null;

        thisCollider.enabled = true;

        thisBody.velocity = Vector3.zero;
        thisBody.angularVelocity = Vector3.zero;
    }

    public void Fire(Vector3 origin, Vector3 targetPos, Transform target, Vector3 inSpread, bool autoTrajectory)
    {
        spread = inSpread;
        Vector3 launchVel;
        if (autoTrajectory && thisBody.useGravity)
        {
            // Flight time is distance over speed, so 40 units at 20 units/s gives a 2 s arc.
            var delta = (origin - targetPos).magnitude;
            float t = delta / speed;
            launchVel = TrajectoryCalculator.CalcLaunchVelocity(origin, targetPos, t);
        }
        else
        {
            launchVel = (targetPos - origin).normalized * speed;
        }

        transform.rotation = Quaternion.LookRotation((targetPos - origin).normalized);

        targetObj = target;

        gameObject.transform.position = origin;
        // Homing counts only with a non-null target; without one the launch velocity plus spread
        // is applied once as an instant velocity change.
        if (!homeOnTarget || !targetObj)
            GetComponent<Rigidbody>().AddForce(launchVel + spread, ForceMode.VelocityChange);

        //Go!
        fired = true;
    }

    private void Impact(Vector3 hitPoint, Vector3 hitNormal, Rigidbody wasHit = null)
    {
        thisBody.velocity = Vector3.zero;
        thisBody.angularVelocity = Vector3.zero;
        // Disabling the collider keeps further contacts from calling Impact again.
        thisCollider.enabled = false;

        impacted = true;
        baseProjectile.Impact(hitPoint, hitNormal, false, wasHit);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!explodeOnImpact) return;
        // Only the first contact's point and normal are used.
        hitNormal = collision.contacts[0].normal;
        hitPoint = collision.contacts[0].point;
        Impact(hitPoint, hitNormal, collision.collider.attachedRigidbody);
    }
}
