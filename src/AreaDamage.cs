/*
 * Applies one burst of damage in a sphere around the object on the first frame after each enable.
 * The amount is scaled by an optional projectile's damage modifier.
 */
using UnityEngine;

public class AreaDamage : MonoBehaviour
{
    [Header("Hit points to deduct from target.")]
    public Damage damage; //To deduct from target.
    private float baseDamage;

    [Header("Radius of sphere to apply damage within.")]
    public float radius; //Radius of sphere to apply damage within

    public bool useFalloff;

    [Header("Which physics layers to query for damageable components.")]
    public LayerMask layersToDamage;

    [Header("Modify Damage")]
    public BaseProjectile baseProjectile;
    bool damageApplied;
    private DamageManager damageManager;

    // Use this for initialization
    void Start () {
        // The unscaled amount is saved once, so each burst is scaled from the original value and
        // not from the last scaled one. For example, a base of 10 with modifier 1.5 gives 15 every
        // time.
        baseDamage = damage.amount;

        damageManager = DamageManager.instance;
	}

    void OnEnable()
    {
        damageApplied = false;
    }

    void Update ()
    {
        if(damageApplied)
        {
            return;
        }
        damageApplied = true;

        if(baseProjectile != null)
        damage.amount = baseDamage * baseProjectile.damageModifier;

        damageManager.DamageSphere(transform.position, layersToDamage, damage, radius, useFalloff);        
    }
}
