/*
 * Fires pooled projectiles from a BaseSpell while fire is held. Each LateUpdate updates the aim,
 * then checks readiness: enough ammo for a shot, the cooldown of 1/shotsPerSecond passed, and in
 * semi-auto mode the button released since the last shot. When the wand is also ready, it fires
 * through BaseSpell and writes damageModifier onto the spawned projectile; subclasses may override
 * InitStart and FireProjectile.
 */
using UnityEngine;

public class ProjectileSpell : MonoBehaviour
{
    public BaseSpell spell;
    public float spread;
    public PooledType projectileType;
    
    [Header("Semi-Auto Fire Mode")]
    public bool semiAuto;
    private bool semiAutoReady;
    private float timeSinceShot;
    
    private InputControl input;

    [Header("Projectile Settings")]
    public int ammoPerShot = 10;
    public float shotsPerSecond = 0.5f;
    public float damageModifier = 1f;

    private void Start()
    {
        input = InputControl.instance;
        InitStart();
    }

    public virtual void InitStart()
    {
    }

    private void OnEnable()
    {
        // Infinity lets the first shot after enabling fire without waiting.
        timeSinceShot = Mathf.Infinity;
        semiAutoReady = true;
    }

    private void LateUpdate()
    {
        spell.UpdateAim();
        UpdateFireState();
    }

    private bool SpellReady()
    {
        if (spell.GetAmmo() < ammoPerShot)
            return false;

        // shotsPerSecond of 0.5 means 2 s between shots.
        if (timeSinceShot < (1f / shotsPerSecond))
            return false;

        if (semiAuto && !semiAutoReady)
            return false;

        return true;
    }

    private void UpdateFireState()
    {
        timeSinceShot += Time.deltaTime;
        // isReady is published on the spell whatever the wand state is.
        spell.isReady = SpellReady();

        bool fireReady = spell.wandManager.IsWandReady() && spell.isReady;

        if (semiAuto)
        {
            // Semi-auto re-arms only once the button is released.
            if (!semiAutoReady && !input.fireHold)
            {
                semiAutoReady = true;
            }

            if (input.fireHold && fireReady && semiAutoReady)
            {
                FireProjectile();
                semiAutoReady = false;
                timeSinceShot = 0;
            }
        }
        else if (input.fireHold && fireReady)
        {
            FireProjectile();
            timeSinceShot = 0;
        }
    }

    public virtual void FireProjectile()
    {
        GameObject obj = spell.FireProjectile(projectileType, spread, ammoPerShot);

        // The modifier is set on the spawned object's BaseProjectile after BaseSpell has fired it.
        obj.GetComponent<BaseProjectile>().damageModifier = damageModifier;
    }
}
