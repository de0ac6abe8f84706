// The enemies' projectiles, pooled by ObjectPool at their "enemy_attacks/*" and "block_aoe/*" paths, as
// the engine's prefab files held them: a BaseProjectile with its mover (LineProjectile flies straight or
// homes, GravityProjectile arcs), hitting the player's layers, and an impact object whose AreaDamage
// hurts what is round the hit through DamageManager. Built inactive, so the pool's copies wake only
// when handed out.
using UnityEngine;

public static class EnemyProjectiles
{
    public static void Register()
    {
        Shot("enemy_attacks/fireball", PooledType.FIREBALL, 10f, DamageType.FIRE, 20f, false);
        Shot("enemy_attacks/acidball", PooledType.ACIDBALL, 10f, DamageType.ACID, 18f, true);
        Shot("enemy_attacks/darkball", PooledType.DARKBALL, 8f, DamageType.ENERGY, 16f, false, true);
        Shot("enemy_attacks/spike_shot", PooledType.SPIKE_SHOT, 8f, DamageType.BLUDGEON, 30f, false);
        Shot("enemy_attacks/fire_shot", PooledType.FIRE_SHOT, 6f, DamageType.FIRE, 25f, false);
        Shot("enemy_attacks/seeking_fireball", PooledType.SEEKING_FIREBALL, 12f, DamageType.FIRE, 12f, false, true);
        Shot("enemy_attacks/little_fireball", PooledType.LITTLE_FIREBALL, 5f, DamageType.FIRE, 20f, false);
        Shot("enemy_attacks/acid_shot", PooledType.ACID_SHOT, 6f, DamageType.ACID, 25f, false);
    }

    /// <summary>
    /// Builds a new mask from the "Player" and "Ship" layers on every read. Each shot uses it both
    /// for what its mover collides with and for what its AreaDamage hurts, so a shot can only stop
    /// on, and damage, the same layers.
    /// </summary>
    static LayerMask Hits { get { return LayerMask.GetMask("Player", "Ship"); } }

    /// <summary>
    /// The prefab name is the path after its first '/', so "enemy_attacks/fireball" gives
    /// "fireball". A path with no '/' gives IndexOf -1 and Substring(0), which is the whole path.
    /// Material and sound paths are then built from p.name.
    /// </summary>
    static void Shot(string path, PooledType type, float damage, DamageType damageType, float speed, bool arcs, bool homes = false)
    {
        EngineHost.RegisterAsset(path, EngineHost.Prefab(path.Substring(path.IndexOf('/') + 1), p =>
        {
            // Deactivated before any component is added, so none of the components below wakes on
            // the template itself.
            p.SetActive(false);
            p.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/" + p.name); // art
            var shot = p.AddComponent<BaseProjectile>();
            shot.pooledType = type;
            shot.fireClips = new[] { EngineHost.Clip("sounds/enemies/" + p.name + "_fire", 0.5f) }; // art
            shot.impactClip = EngineHost.Clip("sounds/enemies/" + p.name + "_impact", 0.5f); // art
            // The trail and impact children start inactive. The impact child carries the
            // AreaDamage, so the damage is applied around the impact object, within 1.5 units.
            shot.trailObject = Part("Trail", p.transform, Vector3.zero, false);
            shot.trailObject.AddComponent<ParticleSystem>();
            shot.impactObject = Part("Impact", p.transform, Vector3.zero, false);
            shot.impactObject.AddComponent<ParticleSystem>();
            var area = shot.impactObject.AddComponent<AreaDamage>();
            area.damage = new Damage(damage, damageType);
            area.radius = 1.5f;
            area.layersToDamage = Hits;
            // The back-links from the impact's AreaDamage and from the mover both point at the one
            // BaseProjectile on the root.
            area.baseProjectile = shot;
            // Each prefab gets exactly one mover: a GravityProjectile when arcs is true (only
            // acidball), and a LineProjectile otherwise. Both movers get the same override mask
            // and speed.
            if (arcs)
            {
                var mover = p.AddComponent<GravityProjectile>();
                mover.baseProjectile = shot;
                mover.useOverrideMask = true;
                mover.overrideHitMask = Hits;
                mover.speed = speed;
            }
            else
            {
                var mover = p.AddComponent<LineProjectile>();
                mover.baseProjectile = shot;
                mover.useOverrideMask = true;
                mover.overrideHitMask = Hits;
                mover.speed = speed;
                mover.spiralPath = false;
                // homes defaults to false, so only darkball and seeking_fireball set it. No shot
                // here follows a spiral path.
                mover.homeOnTarget = homes;
            }
        }));
    }

    // The lightning and fire that BlockAOE rains on the top blocks round a spot, and the Hell Knight's
    // inferno, which shoots fire at the player from where it is raised until it burns out.
    public static void RegisterBlockAttacks()
    {
        // The two rains deal the same 10 damage and differ only in damage type.
        Rain("block_aoe/bolt_rain", PooledType.BOLT_RAIN, new Damage(10f, DamageType.ENERGY));
        Rain("block_aoe/fire_rain", PooledType.FIRE_RAIN, new Damage(10f, DamageType.FIRE));
        // The inferno is registered under an "enemy_attacks/" path. It fires the FIRE_SHOT pooled
        // type that Register sets up.
        EngineHost.RegisterAsset("enemy_attacks/enemy_inferno_ai", EngineHost.Prefab("enemy_inferno_ai", p =>
        {
            p.SetActive(false);
            p.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/inferno"); // art
            var inferno = p.AddComponent<InfernoAI>();
            inferno.pooledType = PooledType.ENEMY_INFERNO;
            inferno.projectileType = PooledType.FIRE_SHOT;
            // The vision looks for the player from the inferno's own root transform, with
            // directional vision turned off.
            inferno.vision = p.AddComponent<AIVision>();
            inferno.vision.targetType = AITargetsEnum.PLAYER;
            inferno.vision.eyeLocation = p.transform;
            inferno.vision.useDirectionalVision = false;
            inferno.deathEffect = Part("death", p.transform, Vector3.zero, false);
            inferno.effects = Part("flames", p.transform, Vector3.zero, false);
            inferno.spawnClip = EngineHost.Clip("sounds/enemies/inferno_spawn", 1f); // art
            inferno.dieClip = EngineHost.Clip("sounds/enemies/inferno_die", 1f); // art
            inferno.loopClip = EngineHost.Clip("sounds/enemies/inferno_loop", 4f); // art
            var damageable = p.AddComponent<Damageable>();
            // The Damageable's deathEvent is wired to the inferno by the method name "OnDie" as a
            // string. Renaming that method would silently unhook the inferno's death.
            EngineHost.Wire(damageable.deathEvent, inferno, "OnDie");
        }));
    }

    /// <summary>
    /// Derives its name the same way as Shot. Adds no renderer and no mover, and the LightningBlock
    /// itself carries the damage, radius and layer mask instead of an AreaDamage.
    /// </summary>
    static void Rain(string path, PooledType type, Damage damage)
    {
        EngineHost.RegisterAsset(path, EngineHost.Prefab(path.Substring(path.IndexOf('/') + 1), p =>
        {
            p.SetActive(false);
            var block = p.AddComponent<LightningBlock>();
            block.pooledType = type;
            block.charge = Part("charge", p.transform, Vector3.zero, false);
            block.charge.AddComponent<ParticleSystem>();
            block.attack = Part("attack", p.transform, Vector3.zero, false);
            block.attack.AddComponent<ParticleSystem>();
            block.damage = damage;
            block.radius = 1.5f;
            block.layersToDamage = Hits;
        }));
    }

    // A Root Boil's spike: fired once at its target, it is not pooled.
    internal static GameObject Spike(Transform boil)
    {
        // Parented to the boil one unit above its origin and left active, since Part defaults to
        // active. Unlike the pooled shots, it has no trail, no sounds, no particles on its impact,
        // and a fixed 8 bludgeon damage at speed 30.
        var p = Part("spike", boil, new Vector3(0f, 1f, 0f));
        p.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/root_spike"); // art
        var shot = p.AddComponent<BaseProjectile>();
        shot.pooled = false;
        shot.impactObject = Part("Impact", p.transform, Vector3.zero, false);
        var area = shot.impactObject.AddComponent<AreaDamage>();
        area.damage = new Damage(8f, DamageType.BLUDGEON);
        area.radius = 1.5f;
        area.layersToDamage = Hits;
        area.baseProjectile = shot;
        var mover = p.AddComponent<LineProjectile>();
        mover.baseProjectile = shot;
        mover.useOverrideMask = true;
        mover.overrideHitMask = Hits;
        mover.speed = 30f;
        mover.spiralPath = false;
        mover.homeOnTarget = false;
        p.AddComponent<RootSpike>();
        return p;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local transform relative to
    /// its parent. localPosition then places it, at the parent's origin by default, and active
    /// defaults to true.
    /// </summary>
    internal static GameObject Part(string name, Transform parent, Vector3 local = default(Vector3), bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = local;
        g.SetActive(active);
        return g;
    }
}
