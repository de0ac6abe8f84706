/*
 * Spawns one swarm at the player's position on Start, with the player as its home and eye, then
 * fires pooled wasp projectiles from a BaseSpell and registers each with that swarm. Firing
 * follows the same ammo, cooldown, held-button and wand-ready checks as a plain projectile spell.
 * Each readiness check also reads the saved swarm spell level to set the swarm's damage and the
 * wasp cap, and blocks firing while the swarm already holds that many wasps.
 */
using UnityEngine;

public class SwarmSpell : MonoBehaviour
{
    public BaseSpell spell;

    [Header("Swarm Parts")]
    public GameObject swarmPrefab;
    public GameObject playerObj; //Since were no longer using the inspector to spawn in the first swarm position
    private SwarmAI swarm;

    public float spread;
    public PooledType projectileType;
    private float fireRate;
    private float timeSinceShot;
    
    private InputControl input;

    private int maxWasps = 20;

    [Header("Projectile Settings")]
    public int ammoPerShot = 30;
    public float shotsPerSecond = 0.5f;

    private void Start()
    {
        input = InputControl.instance;
        // Computed once, so later changes to shotsPerSecond do not change the cooldown.
        fireRate = 1f / shotsPerSecond;

        GameObject agent = (GameObject)Instantiate(swarmPrefab, playerObj.transform.position, Quaternion.identity);
        agent.SetActive(true);
        swarm = agent.GetComponentInChildren<SwarmAI>();
        // Homing the swarm on the player transform makes it follow the player.
        swarm.home = playerObj.transform; //Don't move swarm again
        swarm.vision.eyeLocation = playerObj.transform;
    }

    private void OnEnable()
    {
        timeSinceShot = Mathf.Infinity;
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

        if (timeSinceShot < fireRate)
            return false;

        // Levels 0 and 1 give 10 damage and 3 wasps, 2 gives 20 and 5, and 3 gives 40 and 10; any
        // other value keeps the previous settings, a cap of 20 at first. This runs only after the
        // ammo and cooldown checks pass.
        switch(SaveLoad.instance.GetInt(SpellType.spellLevelKeys[(int)SpellType.Spell.SWARM]))
        {
            case 0:
            case 1:
                swarm.damageAmount = 10;
                maxWasps = 3;
                break;
            case 2:
                swarm.damageAmount = 20;
                maxWasps = 5;
                break;
            case 3:
                swarm.damageAmount = 40;
                maxWasps = 10;
                break;
        }
        
        // At the cap, firing waits until the swarm removes a wasp.
        if (swarm.wasps.Count >= maxWasps)
            return false;

        return true;
    }

    private void UpdateFireState()
    {
        timeSinceShot += Time.deltaTime;
        spell.isReady = SpellReady();

        bool fireReady = spell.wandManager.IsWandReady() && spell.isReady;

        if (input.fireHold && fireReady)
        {
            FireProjectile();
            timeSinceShot = 0;
        }
    }

    public void FireProjectile()
    {
        GameObject obj = spell.FireProjectile(projectileType, spread, ammoPerShot);
        // The wasp component is looked up in the spawned object's children.
        SwarmWasp wasp = obj.GetComponentInChildren<SwarmWasp>();
        swarm.AddWasp(wasp);
    }
}
