// The spells' parts as the engine's prefab files held them: what each of the wand's nine slots holds
// (PlayerPrefab puts one a slot), the swarm and the bolts' home that two spells instantiate, and the
// pooled prefabs that ObjectPool loads from "player_attacks/..." and "spread_effect/...": projectiles
// (BaseProjectile, a mover, the impact, trail and fizzle children), the inferno spirit, the scorched
// voxel's flame and the spread effects of FireManager.
using UnityEngine;

public static class SpellPrefabs
{
    static LayerMask Enemies { get { return LayerMask.GetMask("NPCs", "NPCGhosts"); } }
    // what the player's projectiles stop at besides the voxels (never the player's own body)
    static LayerMask HitMask { get { return LayerMask.GetMask("NPCs", "NPCGhosts", "Ship", "Quest Shields"); } }

    // ---- the slots ----

    public static void Slot(int index, BaseSpell spell, GameObject body, Transform camera, Transform wand)
    {
        GameObject slot = spell.gameObject;
        switch ((SpellType.Spell)index)
        {
            case SpellType.Spell.SPARK_SHOT:
                slot.AddComponent<SparkShotSpell>().spell = Projectiles(slot, spell, PooledType.SPARK_SHOT, 0.02f);
                break;
            case SpellType.Spell.ZAP:
                var zap = slot.AddComponent<ZapSpell>();
                zap.spell = spell;
                zap.zapClip = EngineHost.Clip("sounds/spells/zap", 0.5f); // art
                zap.beams = new[] { Beam("Beam", slot.transform, "zap_beam"), Beam("BeamThin", slot.transform, "zap_beam_thin") };
                zap.subBeams = new[] { Part("SubBeams", slot.transform) };
                zap.impactObject = Effect("Impact", slot.transform);
                break;
            case SpellType.Spell.BOLT:
                var bolt = slot.AddComponent<BoltSpell>();
                bolt.spell = spell;
                bolt.charge = Charge("BoltCharge", wand);
                bolt.boltAIPrefab = EngineHost.Prefab("bolt_ai", p => p.AddComponent<BoltAI>());
                bolt.homeTransform = Part("BoltHome", body.transform, new Vector3(0f, 1f, -1f)).transform;
                bolt.projectileType = PooledType.BOLT;
                bolt.ammoPerShot = 50;
                break;
            case SpellType.Spell.SEEKERS:
                slot.AddComponent<SeekersSpell>().spell = Projectiles(slot, spell, PooledType.SEEKER, 0.1f);
                break;
            case SpellType.Spell.SWARM:
                var swarm = slot.AddComponent<SwarmSpell>();
                swarm.spell = spell;
                swarm.swarmPrefab = SwarmPrefab();
                swarm.playerObj = body;
                swarm.projectileType = PooledType.SWARM_WASP;
                swarm.spread = 0.1f;
                swarm.shotsPerSecond = 2f;
                break;
            case SpellType.Spell.BLOCK_SHOT:
                spell.autoAim = false; // on only while a block is held
                var block = slot.AddComponent<BlockShotSpell>();
                block.spell = spell;
                block.projectileType = PooledType.BLOCK_SHOT;
                block.block = Part("Block", slot.transform);
                block.block.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/terrain_atlas"); // art
                block.blockWrapper = Part("BlockHighlight", slot.transform);
                block.holdPoint = Part("HoldPoint", camera, new Vector3(0.4f, -0.3f, 1.5f)).transform;
                block.grabClip = EngineHost.Clip("sounds/spells/block_grab", 0.3f); // art
                block.dropClip = EngineHost.Clip("sounds/spells/block_drop", 0.3f); // art
                block.holdLoop = EngineHost.Clip("sounds/spells/block_hold", 2f); // art
                block.releaseClip = EngineHost.Clip("sounds/spells/block_release", 0.3f); // art
                break;
            case SpellType.Spell.SCORCH:
                var scorch = slot.AddComponent<ScorchSpell>();
                scorch.spell = spell;
                scorch.originIcon = Part("OriginIcon", slot.transform);
                scorch.beamAudio = slot.AddComponent<LoopingStartStopAudio>();
                scorch.beamAudio.startClip = EngineHost.Clip("sounds/spells/scorch_start", 0.3f); // art
                scorch.beamAudio.loopClip = EngineHost.Clip("sounds/spells/scorch_loop", 2f); // art
                scorch.beamAudio.stopClip = EngineHost.Clip("sounds/spells/scorch_stop", 0.3f); // art
                scorch.beam = Beam("Beam", slot.transform, "scorch_beam");
                scorch.impactObject = Effect("Impact", slot.transform);
                // the beam's tip: burns what it touches; the spell sets the damage and, at level 3, the fire it starts
                scorch.impactAOE = Aoe(scorch.impactObject, DamageType.FIRE, 10f, 1.5f, false, 0.25f);
                scorch.impactAOE.addHeat = false;
                scorch.impactAOE.fireType = VoxelEffectType.FIRE;
                break;
            case SpellType.Spell.INFERNO:
                var inferno = slot.AddComponent<InfernoSpell>();
                inferno.spell = spell;
                inferno.projectileType = PooledType.INFERNO_AI;
                inferno.charge = Charge("InfernoCharge", wand);
                break;
            case SpellType.Spell.FLAME_BURST:
                var burst = slot.AddComponent<FlameBurst>();
                burst.spell = spell;
                burst.projectileType = PooledType.FLAME_BURST;
                burst.charge = Charge("FlameBurstCharge", wand);
                break;
        }
    }

    static ProjectileSpell Projectiles(GameObject slot, BaseSpell spell, PooledType type, float spread)
    {
        var p = slot.AddComponent<ProjectileSpell>();
        p.spell = spell;
        p.projectileType = type;
        p.spread = spread;
        return p;
    }

    // A beam of the wand, with its particles along it.
    static BeamGenerator Beam(string name, Transform parent, string material)
    {
        var g = Part(name, parent);
        var beam = g.AddComponent<BeamGenerator>();
        beam.material = Resources.Load<Material>("materials/" + material); // art
        beam.particles = new[] { Effect("Particles", g.transform) };
        return beam;
    }

    // The charge glow at the wand's tip; it lives beside the slots, which switch it on and off.
    static ChargeEffect Charge(string name, Transform wand)
    {
        var g = Part(name, wand, new Vector3(0f, 0f, 0.6f));
        var charge = g.AddComponent<ChargeEffect>();
        charge.chargeObject = Part("Glow", g.transform).transform;
        charge.scaleAnim = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        charge.chargeLoop = EngineHost.Clip("sounds/spells/charge_loop", 2f); // art
        charge.readyClip = EngineHost.Clip("sounds/spells/charge_ready", 0.5f); // art
        charge.effects = Effect("Effects", g.transform);
        return charge;
    }

    static GameObject SwarmPrefab()
    {
        return EngineHost.Prefab("swarm", p =>
        {
            p.SetActive(false);
            var ai = p.AddComponent<SwarmAI>();
            ai.flock = p.AddComponent<Flock>();
            ai.voxelMovement = Mover(p, p.transform, 8f);
            ai.vision = Vision(p, p.transform);
            ai.swarmLoop = EngineHost.Clip("sounds/spells/swarm_loop", 2f); // art
        });
    }

    static VoxelMovement Mover(GameObject g, Transform root, float speed)
    {
        var m = g.AddComponent<VoxelMovement>();
        m.root = root;
        m.movementSpeed = speed;
        m.pathSettings = new PathSettings { pathSurface = PathSettings.PathSurface.FLYING, collisionSource = PathSettings.PathCollisionSource.SINGLE_BLOCK };
        return m;
    }

    static AIVision Vision(GameObject g, Transform eye)
    {
        var v = g.AddComponent<AIVision>();
        v.targetType = AITargetsEnum.ENEMY;
        v.eyeLocation = eye;
        v.timeBetweenUpdates = 0.25f;
        return v;
    }

    // ---- the pool's prefabs ----

    public static void Register()
    {
        Pooled("player_attacks/spark_shot", "spark_shot", p =>
        {
            var b = Projectile(p, PooledType.SPARK_SHOT, 40f, false, false);
            Damage(b, DamageType.ENERGY, 8f);
        });
        Pooled("player_attacks/seeker", "seeker", p =>
        {
            var b = Projectile(p, PooledType.SEEKER, 25f, true, true);
            Damage(b, DamageType.BLUDGEON, 5f);
        });
        Pooled("player_attacks/inferno_shot", "inferno_shot", p =>
        {
            var b = Projectile(p, PooledType.INFERNO_SHOT, 30f, false, true);
            Damage(b, DamageType.FIRE, 10f);
        });
        // the spell sets damage, speed and what the impact does to the terrain by its level
        Pooled("player_attacks/block_shot", "block_shot", p =>
        {
            var aoe = Aoe(Projectile(p, PooledType.BLOCK_SHOT, 20f, false, true).impactObject, DamageType.BLUDGEON, 40f, 2.5f, true, 1f);
            aoe.damageOnce = true;
            aoe.addHeat = false;
            aoe.normal = Vector3.up;
            aoe.bombSize = TerrainBombSize.SMALL;
            aoe.fireType = VoxelEffectType.ACID;
        });
        Pooled("player_attacks/flame_burst", "flame_burst", p =>
        {
            var b = Projectile(p, PooledType.FLAME_BURST, 15f, false, true);
            var aoe = Aoe(b.impactObject, DamageType.FIRE, 60f, 6f, true, 1f);
            aoe.damageOnce = true;
            aoe.doDestroyVoxels = aoe.bombVoxels = true;
            aoe.bombSize = TerrainBombSize.LARGE;
            aoe.normal = Vector3.up;
            aoe.heatAmount = 15f;
            aoe.heatRadius = 5; // past the crater, so its rim stays hot
            aoe.pushPlayer = true;
            var ai = p.AddComponent<FlameBurstAI>();
            ai.projectile = b;
            ai.vision = Vision(p, p.transform);
        });
        Pooled("player_attacks/bolt", "bolt", p =>
        {
            var g = Part("Bolt", p.transform);
            var bolt = g.AddComponent<BoltProjectile>();
            bolt.vision = Vision(g, g.transform);
            bolt.thisTarget = g.AddComponent<AITarget>();
            bolt.thisTarget.targetType = AITargetsEnum.ALL;
            bolt.thisTarget.rootTransform = p.transform;
            bolt.deathEffect = Effect("Death", g.transform);
            bolt.block = Part("Ball", g.transform);
            bolt.block.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/bolt"); // art
            Effect("Sparks", g.transform);
            bolt.pathTransform = Part("Path", p.transform).transform;
            bolt.voxelMovement = Mover(bolt.pathTransform.gameObject, bolt.pathTransform, 10f);
            bolt.hitClip = EngineHost.Clip("sounds/spells/bolt_hit", 1f); // art
            bolt.randClips = new[] { EngineHost.Clip("sounds/spells/bolt_crackle", 0.5f) }; // art
            bolt.attackLoopClip = EngineHost.Clip("sounds/spells/bolt_attack", 2f); // art
            bolt.idleLoopClip = EngineHost.Clip("sounds/spells/bolt_idle", 2f); // art
        });
        Pooled("player_attacks/swarm_wasp", "swarm_wasp", p =>
        {
            // a wasp flies to the aim point and then joins the swarm, which stings with it (it dies)
            Projectile(p, PooledType.SWARM_WASP, 20f, false, true);
            var wasp = p.AddComponent<SwarmWasp>();
            wasp.wingJoint = Part("Wings", p.transform).transform;
            wasp.mesh = wasp.wingJoint.gameObject.AddComponent<SkinnedMeshRenderer>();
            wasp.deathEffect = Effect("Death", p.transform);
            wasp.deathClip = EngineHost.Clip("sounds/spells/wasp_die", 0.5f); // art
            wasp.randClips = new[] { EngineHost.Clip("sounds/spells/wasp_buzz", 0.5f) }; // art
            var d = p.AddComponent<Damageable>();
            d.playHitChime = false;
            EngineHost.Wire(d.deathEvent, wasp, "OnDie");
        });
        Pooled("player_attacks/inferno_ai", "inferno_ai", p =>
        {
            p.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/inferno"); // art
            var ai = p.AddComponent<InfernoAI>();
            ai.vision = Vision(p, p.transform);
            ai.deathEffect = Effect("Death", p.transform);
            ai.effects = Effect("Flames", p.transform);
            ai.spawnClip = EngineHost.Clip("sounds/spells/inferno_spawn", 1f); // art
            ai.dieClip = EngineHost.Clip("sounds/spells/inferno_die", 1f); // art
            ai.loopClip = EngineHost.Clip("sounds/spells/inferno_loop", 2f); // art
            var d = p.AddComponent<Damageable>();
            d.maxHitPoints = d.hitPoints = 50f;
            d.playHitChime = false;
            EngineHost.Wire(d.deathEvent, ai, "OnDie");
        });
        Pooled("player_attacks/scorch_flame", "scorch_flame", p =>
        {
            var block = p.AddComponent<InfernoBlock>();
            block.smoke = Effect("Smoke", p.transform).GetComponent<ParticleSystem>();
            block.mesh = Part("Glow", p.transform).AddComponent<MeshRenderer>();
        });
        foreach (string effect in new[] { "fire_effect", "fast_fire_effect", "energy_effect", "acid_effect" })
            Pooled("spread_effect/" + effect, effect, p => Effect("Particles", p.transform));
    }

    // The spread effects that FireManager runs, one a type.
    public static VoxelEffectSystem Spread(VoxelEffectType type, PooledType pooled, DamageType damage, bool onlyFlammable)
    {
        return new VoxelEffectSystem
        {
            type = type,
            pooledObj = pooled,
            damage = new Damage(5f, damage),
            onlyFlammableBlocks = onlyFlammable,
            loopClip = EngineHost.Clip("sounds/spells/" + type.ToString().ToLowerInvariant() + "_loop", 2f), // art
        };
    }

    // built inactive, so the copies the pool makes wake only when handed out
    static void Pooled(string path, string name, System.Action<GameObject> build)
    {
        EngineHost.RegisterAsset(path, EngineHost.Prefab(name, p => { p.SetActive(false); build(p); }));
    }

    // BaseProjectile with a LineProjectile, its impact (child 0), trail and fizzle.
    static BaseProjectile Projectile(GameObject p, PooledType type, float speed, bool spiral, bool homing)
    {
        p.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/" + p.name); // art
        var b = p.AddComponent<BaseProjectile>();
        b.pooledType = type;
        b.impactObject = Effect("Impact", p.transform);
        b.trailObject = Effect("Trail", p.transform);
        b.trailObject.AddComponent<TrailRenderer>();
        b.trailObject.AddComponent<FadeOffTrailRenderer>();
        // its light, which fades out at the impact, moved out of the voxel it hit
        var light = Part("Light", b.trailObject.transform);
        light.AddComponent<Light>();
        light.AddComponent<FadeOffLight>();
        b.fizzleObject = Effect("Fizzle", p.transform);
        b.fireClips = new[] { EngineHost.Clip("sounds/spells/" + p.name + "_fire", 0.3f) }; // art
        b.impactClip = EngineHost.Clip("sounds/spells/" + p.name + "_impact", 0.5f); // art
        b.timeAfterImpact = 2f;
        var line = p.AddComponent<LineProjectile>();
        line.baseProjectile = b;
        line.speed = speed;
        line.spiralPath = spiral;
        line.homeOnTarget = homing;
        line.useOverrideMask = true;
        line.overrideHitMask = HitMask;
        return b;
    }

    // The impact stands where the projectile was in the physics step that met the body, up to one step
    // (speed x 0.02 s, 0.8 units for a Spark Shot) short of its surface, and the falloff is measured to
    // the middle of the body's collider (a hell knight's ends are 1.5 units from it): a radius of 3 lets
    // a direct hit on any seeded creature take most of the spell's damage.
    static void Damage(BaseProjectile b, DamageType type, float amount)
    {
        var d = b.impactObject.AddComponent<AreaDamage>();
        d.damage = new Damage(amount, type);
        d.radius = 3f;
        d.useFalloff = true;
        d.layersToDamage = Enemies;
        d.baseProjectile = b;
    }

    static AreaOfEffect Aoe(GameObject g, DamageType type, float amount, float radius, bool falloff, float cooldown)
    {
        var aoe = g.AddComponent<AreaOfEffect>();
        aoe.damage = new Damage(amount, type);
        aoe.radius = radius;
        aoe.falloff = falloff;
        aoe.whoToDamage = DamageReciever.ENEMIES;
        aoe.cooldown = cooldown;
        return aoe;
    }

    // A particle effect that fades when turned off.
    static GameObject Effect(string name, Transform parent)
    {
        var g = Part(name, parent);
        g.AddComponent<ParticleSystem>();
        g.AddComponent<FadeOffParticles>();
        return g;
    }

    static GameObject Part(string name, Transform parent, Vector3 local = default(Vector3))
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = local;
        return g;
    }
}
