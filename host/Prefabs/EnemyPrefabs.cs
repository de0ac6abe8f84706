// The enemy prefabs and the seeds the terrain places for them ("terrain_prefabs/actors/*"), as the
// engine's prefab files held them. An enemy is a root (registered with its chunk through
// ScatteredPrefab, destroyed by its Die state) holding the point that VoxelMovement moves along its
// paths and the body that springs after it: the AI with its Damageable, AITarget (ENEMY), AIVision,
// AIAudio and collider on the NPCs layer, and an Animator whose animation events (the clips' own data)
// fire the attacks when the AI sets their trigger.
using UnityEngine;

public static class EnemyPrefabs
{
    /// <summary>
    /// Projectiles and block attacks are registered first, then one seed per enemy. The name passed
    /// to Seed is the registered asset name and can differ from the seed prefab's own name. The
    /// waspet seed, for example, is built under the nest's name plus _seed but registered as
    /// terrain_prefabs/actors/waspet_seed.
    /// </summary>
    public static void Register()
    {
        EnemyProjectiles.Register();
        EnemyProjectiles.RegisterBlockAttacks();
        Seed("bones_seed", Surface(Bones()));
        Seed("hell_bat_seed", Flying(HellBat()));
        Seed("spinefish_seed", Swimming(Spinefish()));
        // Waspets are seeded only through their nest, and only on ceilings.
        Seed("waspet_seed", Surface(WaspetNest(Waspet()), false, false, true));
        Seed("warden_seed", Flying(Warden()));
        Seed("hell_knight_seed", Surface(HellKnight()));
        Seed("vile_shaman_seed", Flying(VileShaman()));
        Seed("noxious_wisp_seed", Flying(NoxiousWisp()));
        // Root boils are seeded on walls only, and dark spikes on ceilings only.
        Seed("root_boil_seed", Surface(RootBoil(), false, true));
        // The rose bush is registered as it is, with no seeder around it.
        Seed("dark_rose_bush_prefab", DarkRoseBush());
        Seed("dark_spikes_seeder", Surface(DarkSpikes(), false, false, true));
    }

    /// <summary>
    /// Every seed lives under terrain_prefabs/actors/, the path the Silken Mother's swarm reads
    /// hell_bat_seed from.
    /// </summary>
    static void Seed(string name, GameObject seed) { EngineHost.RegisterAsset("terrain_prefabs/actors/" + name, seed); }

    // A seed that finds a floor (or wall or ceiling) for its prefab in its chunk.
    static GameObject Surface(GameObject prefab, bool floor = true, bool walls = false, bool ceiling = false)
    {
        // The seed's own name is its prefab's name plus _seed.
        return EngineHost.Prefab(prefab.name + "_seed", p =>
        {
            var s = p.AddComponent<SurfaceSeeder>();
            s.prefab = prefab;
            s.spawnOnFloor = floor;
            s.spawnOnWalls = walls;
            s.spawnOnCeiling = ceiling;
            // Only seeds that may use walls or ceilings turn the prefab onto the surface;
            // floor-only seeds do not orient it.
            s.orientToSurface = walls || ceiling;
        });
    }

    /// <summary>
    /// Flying and swimming seeders carry only the prefab and take no placement flags.
    /// </summary>
    static GameObject Flying(GameObject prefab) { return EngineHost.Prefab(prefab.name + "_seed", p => p.AddComponent<FlyingSeeder>().prefab = prefab); }

    static GameObject Swimming(GameObject prefab) { return EngineHost.Prefab(prefab.name + "_seed", p => p.AddComponent<SwimmingSeeder>().prefab = prefab); }

    // The parts every enemy's AI reads.
    internal class Actor
    {
        public GameObject root, body;
        /// <summary>
        /// path is the point VoxelMovement moves, and eye is where AIVision looks from.
        /// </summary>
        public Transform path, eye;
        public VoxelMovement movement;
        public AIVision vision;
        public Damageable damageable;
        public AIAudio audio;
        /// <summary>
        /// The animator stays null until Model or the caller sets it, and Launcher reads it.
        /// </summary>
        public Animator animator;
        /// <summary>
        /// lift is 1 for FLAT walkers and 0 for every other surface. It raises the hull, eye and
        /// model alike.
        /// </summary>
        public float lift;
    }

    /// <summary>
    /// Body adds no path spring. Each caller adds PathSpring or PathSpringDirectional itself so
    /// that the body follows path.
    /// </summary>
    internal static Actor Body(GameObject root, float hitPoints, PathSettings.PathSurface surface, float speed, float height = 2f)
    {
        var a = new Actor { root = root };
        var scattered = root.AddComponent<ScatteredPrefab>();
        // With prefabCanMove set and prefabRoot on the body, the part that moves is the body, not
        // the root.
        scattered.prefabCanMove = true;
        a.path = Part("path", root.transform).transform;
        a.body = Part("body", root.transform);
        a.body.layer = LayerMask.NameToLayer("NPCs");
        scattered.prefabRoot = a.body.transform;
        // A walker's path runs through the top blocks of the ground, so its hull stands a voxel higher.
        float lift = a.lift = surface == PathSettings.PathSurface.FLAT ? 1f : 0f;
        // The hull centre is lift + height / 2. A 3-tall walker is centred at 2.5 and spans 1 to
        // 4; a 1.5-tall flyer is centred at 0.75.
        var hull = Part("hull", a.body.transform, new Vector3(0f, lift + height * 0.5f, 0f));
        hull.layer = a.body.layer;
        var capsule = hull.AddComponent<CapsuleCollider>();
        capsule.height = height;
        capsule.radius = 0.5f;
        // The eye is 0.3 below the hull's top and 0.3 forward: at 3.7 for the 3-tall walker and at
        // 1.2 for a 1.5-tall flyer.
        a.eye = Part("eye", a.body.transform, new Vector3(0f, lift + height - 0.3f, 0.3f)).transform;

        a.movement = a.body.AddComponent<VoxelMovement>();
        a.movement.root = a.path;
        a.movement.movementSpeed = speed;
        a.movement.turningSpeed = 5f;
        // ONE_ABOVE and minAltitude 2 are where every caller starts. Flyer and the boss Actor
        // switch to SINGLE_BLOCK, and Spinefish switches to MANUAL.
        a.movement.pathSettings = new PathSettings
        {
            pathSurface = surface,
            collisionSource = PathSettings.PathCollisionSource.ONE_ABOVE,
            minAltitude = 2,
        };
        a.vision = a.body.AddComponent<AIVision>();
        a.vision.targetType = AITargetsEnum.PLAYER;
        a.vision.eyeLocation = a.eye;
        a.damageable = a.body.AddComponent<Damageable>();
        // Both maximum and current hit points are set, so the enemy starts at full health.
        a.damageable.maxHitPoints = a.damageable.hitPoints = hitPoints;
        a.damageable.vision = a.vision;
        var target = a.body.AddComponent<AITarget>();
        target.targetType = AITargetsEnum.ENEMY;
        target.targetActive = true;
        target.damageable = a.damageable;
        target.rootTransform = root.transform;
        target.targetTransform = hull.transform; // where sight and aim go: the middle of the creature
        a.audio = a.body.AddComponent<AIAudio>();
        // Clip paths come from the root's name as it is when Body runs. A root named bones, for
        // example, gives sounds/enemies/bones_step, bones_death, bones_aggro, bones_attack and
        // bones_loop.
        string name = root.name;
        a.audio.footsteps = new[] { EngineHost.Clip("sounds/enemies/" + name + "_step", 0.2f) }; // art
        a.audio.deathClips = new[] { EngineHost.Clip("sounds/enemies/" + name + "_death", 1f) }; // art
        a.audio.aggroClips = new[] { EngineHost.Clip("sounds/enemies/" + name + "_aggro", 1f) }; // art
        a.audio.attackClips = new[] { EngineHost.Clip("sounds/enemies/" + name + "_attack", 0.5f) }; // art
        a.audio.ambientLoop = EngineHost.Clip("sounds/enemies/" + name + "_loop", 4f); // art
        return a;
    }

    // The animated model under the body, with its Animator.
    static Animator Model(Actor a)
    {
        var model = Part("model", a.body.transform, new Vector3(0f, a.lift, 0f));
        model.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/" + a.root.name); // art
        // Like the boss version, this also sets a.animator, which Launcher reads later.
        return a.animator = model.AddComponent<Animator>();
    }

    static GameObject Light(Transform parent)
    {
        var light = Part("light", parent);
        light.AddComponent<Light>();
        return light;
    }

    static GameObject Effect(string name, Transform parent)
    {
        // Effects start inactive. The hell bat's drool and the rose bush's prick particles are
        // switched on by their callers right after.
        var effect = Part(name, parent, Vector3.zero, false);
        effect.AddComponent<ParticleSystem>();
        return effect;
    }

    static AISpellLauncher Launcher(Actor a, PooledType type, Transform origin)
    {
        var launcher = a.body.AddComponent<AISpellLauncher>();
        launcher.type = type;
        // The launcher takes a.animator as it is at the call, so Model or a direct Animator must
        // be set first; every caller here does so.
        launcher.origin = origin.gameObject;
        launcher.animator = a.animator;
        // Every enemy launcher here uses a timePerShot of 2.
        launcher.timePerShot = 2f;
        return launcher;
    }

    static SprayLoot Loot(Actor a, LootBundle bundle)
    {
        var loot = a.body.AddComponent<SprayLoot>();
        loot.bundle = bundle;
        return loot;
    }

    // Bones: a skeleton that walks the ground and throws fireballs from its attack loop's clip.
    static GameObject Bones()
    {
        return EngineHost.Prefab("bones", root =>
        {
            // Bones has 30 hit points, walks FLAT ground at speed 3 and uses the default height of
            // 2, so its hull spans 1 to 3 and its eye sits at 2.7.
            Actor a = Body(root, 30f, PathSettings.PathSurface.FLAT, 3f);
            a.body.AddComponent<PathSpring>().target = a.path;
            var ai = a.body.AddComponent<BonesAI>();
            Animator animator = Model(a);
            // The hand is placed in the model's space at (0.4, 1.3, 0.4), so fireballs leave from
            // the moving model.
            var hand = Part("hand", animator.transform, new Vector3(0.4f, 1.3f, 0.4f)).transform;
            ai.animator = animator;
            ai.voxelMovement = a.movement;
            ai.vision = a.vision;
            ai.aiAudio = a.audio;
            ai.spellLauncher = Launcher(a, PooledType.FIREBALL, hand);
            ai.spellLauncher.spreadFactor = 0.02f;
            ai.headLight = Light(a.eye);
            ai.skinMesh = animator.GetComponent<SkinnedMeshRenderer>();
            ai.deathEffect = Effect("death", a.body.transform);
            ai.torsoAim = Part("torso", animator.transform, new Vector3(0f, 1f, 0f)).AddComponent<SmoothLookAt>();
            // the attack loop's clip (1.2 s) throws at 0.6 s; the walk's steps
            var events = animator.gameObject.AddComponent<AIEvents>();
            events.aiAudio = a.audio;
            EngineHost.Wire(events.triggerProjectile, ai.spellLauncher, "TriggerProjectile");
            EngineHost.AddAnimationEvent(animator, "attack_loop", 0.6f, "TriggerProjectile", 1.2f);
            // PlayFootstep fires 0.4 seconds into the 0.8-second walking clip.
            EngineHost.AddAnimationEvent(animator, "walking", 0.4f, "PlayFootstep", 0.8f);
            Loot(a, LootBundle.EASY_ENEMY);
            // the ragdoll's bones, kinematic until it dies
            root.AddComponent<AIRagdollManager>();
            var ribs = Part("ribs", animator.transform, new Vector3(0f, 1f, 0f));
            ribs.layer = a.body.layer;
            // The ribs' Rigidbody is kinematic on the NPCs layer, with a 0.3 sphere collider.
            ribs.AddComponent<Rigidbody>().isKinematic = true;
            ribs.AddComponent<SphereCollider>().radius = 0.3f;
        });
    }

    // A flyer: its body springs after its path point through the air.
    static Actor Flyer(GameObject root, float hitPoints, float speed)
    {
        // Every flyer is 1.5 tall with a lift of 0, reads SINGLE_BLOCK collision and follows its
        // path point by PathSpring.
        Actor a = Body(root, hitPoints, PathSettings.PathSurface.FLYING, speed, 1.5f);
        a.movement.pathSettings.collisionSource = PathSettings.PathCollisionSource.SINGLE_BLOCK;
        a.body.AddComponent<PathSpring>().target = a.path;
        return a;
    }

    // Hell Bat: flies, swoops and spits darkballs when its attack clip plays.
    static GameObject HellBat()
    {
        return EngineHost.Prefab("hell_bat", root =>
        {
            Actor a = Flyer(root, 25f, 6f);
            var ai = a.body.AddComponent<HellBatAI>();
            // the animator is on the body, so the clip's TriggerProjectile reaches the AI (its sound) and the launcher
            a.animator = ai.animator = a.body.AddComponent<Animator>();
            a.body.AddComponent<SkinnedMeshRenderer>();
            ai.voxelMovement = a.movement;
            ai.root = a.path;
            ai.bodyAim = Part("aim", a.body.transform).transform;
            ai.vision = a.vision;
            ai.aiAudio = a.audio;
            // The mouth hangs 0.6 forward under bodyAim, so darkballs leave along the aim, not
            // along the body.
            ai.spellLauncher = Launcher(a, PooledType.DARKBALL, Part("mouth", ai.bodyAim, new Vector3(0f, 0f, 0.6f)).transform);
            ai.headLight = Light(a.eye);
            ai.drool = Effect("drool", a.body.transform);
            // Effect built the drool switched off, so it is turned on here to run from the start.
            ai.drool.SetActive(true);
            ai.skinMesh = a.body.GetComponent<SkinnedMeshRenderer>();
            ai.deathEffect = Effect("death", a.body.transform);
            ai.headLookAt = a.eye.gameObject.AddComponent<SmoothLookAt>();
            EngineHost.AddAnimationEvent(a.animator, "attack", 0.4f, "TriggerProjectile");
            Loot(a, LootBundle.EASY_ENEMY);
        });
    }

    // Spinefish: swims under the water line and bites what comes into it.
    static GameObject Spinefish()
    {
        return EngineHost.Prefab("spinefish", root =>
        {
            Actor a = Body(root, 20f, PathSettings.PathSurface.FLYING, 4f, 1f);
            // The Spinefish moves freely in three dimensions like a flyer, but with MANUAL
            // collision and an altitude cap of 9.
            a.movement.pathSettings.collisionSource = PathSettings.PathCollisionSource.MANUAL;
            a.movement.pathSettings.maxAltitude = 9; // under the water line
            a.body.AddComponent<PathSpring>().target = a.path;
            var ai = a.body.AddComponent<SpinefishAI>();
            ai.animator = Model(a);
            ai.voxelMovement = a.movement;
            ai.vision = a.vision;
            ai.layersToDamage = LayerMask.GetMask("Player");
            // Its bite deals 10 BLUDGEON within 2 units of the mouth, to the Player layer only.
            ai.damage = new Damage(10f, DamageType.BLUDGEON);
            ai.dmgRadius = 2f;
            ai.bitePosition = Part("mouth", a.body.transform, new Vector3(0f, 0f, 0.8f)).transform;
            ai.biteClip = EngineHost.Clip("sounds/enemies/spinefish_bite", 0.3f); // art
            ai.targetSwimSpeed = 1f;
        });
    }

    // Waspet: flies at what it sees and bursts on it; its burst hurts round it.
    static GameObject Waspet()
    {
        return EngineHost.Prefab("waspet", root =>
        {
            Actor a = Flyer(root, 10f, 5f);
            var ai = a.body.AddComponent<WaspetAI>();
            ai.animator = Model(a);
            ai.voxelMovement = a.movement;
            ai.vision = a.vision;
            ai.aiAudio = a.audio;
            ai.spellLauncher = Launcher(a, PooledType.ACID_SHOT, a.eye);
            ai.headLight = Light(a.eye);
            ai.skinMesh = ai.animator.GetComponent<SkinnedMeshRenderer>();
            ai.deathEffect = Effect("death", a.body.transform);
            // The burst sits on the death effect, so it hurts only once that effect comes on: 15
            // ACID within 5 units.
            var burst = ai.deathEffect.AddComponent<AreaDamage>();
            burst.damage = new Damage(15f, DamageType.ACID);
            burst.radius = 5f;
            burst.layersToDamage = LayerMask.GetMask("Player");
            ai.impactMask = LayerMask.GetMask("Player");
            Loot(a, LootBundle.SUPER_EASY);
        });
    }

    // The waspets' nest: hangs from a ceiling and lets out a waspet every five seconds while it lasts.
    // The seed turns the root's up onto the surface's normal, so its parts stand out along local up:
    // the ball just off the rock, and the spawn point in the open past it.
    static GameObject WaspetNest(GameObject waspet)
    {
        return EngineHost.Prefab("waspet_nest", root =>
        {
            // The nest has its own ScatteredPrefab, without prefabCanMove, with the ball as
            // prefabRoot.
            var scattered = root.AddComponent<ScatteredPrefab>();
            var body = Part("body", root.transform, new Vector3(0f, 1f, 0f));
            body.layer = LayerMask.NameToLayer("NPCs");
            scattered.prefabRoot = body.transform;
            // The radius-1 sphere is centred 1 out along local up and so spans 0 to 2. The spawn
            // point at 2.5 sits 0.5 past it.
            body.AddComponent<SphereCollider>().radius = 1f;
            body.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/waspet_nest"); // art
            var damageable = body.AddComponent<Damageable>();
            damageable.maxHitPoints = damageable.hitPoints = 40f;
            var target = body.AddComponent<AITarget>();
            target.targetType = AITargetsEnum.ENEMY;
            target.targetActive = true;
            target.damageable = damageable;
            target.rootTransform = root.transform;
            var nest = body.AddComponent<WaspetNestAI>();
            // The nest holds the waspet prefab itself, not its seed.
            nest.waspetPrefab = waspet;
            nest.damageable = damageable;
            nest.spawnPoint = Part("spawn", root.transform, new Vector3(0f, 2.5f, 0f)).transform;
        });
    }

    // Warden: a tethered flyer that swoops round its target and spits acid from its swoop's clip.
    static GameObject Warden()
    {
        return EngineHost.Prefab("warden", root =>
        {
            Actor a = Flyer(root, 40f, 5f);
            var ai = a.body.AddComponent<WardenAI>();
            a.animator = ai.animator = a.body.AddComponent<Animator>();
            ai.voxelMovement = a.movement;
            ai.root = a.path;
            ai.vision = a.vision;
            ai.damageable = a.damageable;
            ai.aiAudio = a.audio;
            ai.eyeOrigin = a.eye;
            ai.spellLauncher = Launcher(a, PooledType.ACIDBALL, a.eye);
            ai.headLook = a.eye.gameObject.AddComponent<SmoothLookAt>();
            ai.headLight = Light(a.eye);
            ai.deathEffect = Effect("death", a.body.transform);
            EngineHost.AddAnimationEvent(a.animator, "attack", 0.3f, "TriggerProjectile");
            Loot(a, LootBundle.MED_ENEMY);
            // the tether: dropped to the ground under the warden, it dies with it
            var tether = Part("tether", root.transform);
            tether.layer = a.body.layer;
            tether.AddComponent<SphereCollider>().radius = 0.5f;
            // The tether's AITarget reports the same root as the warden.
            var tetherTarget = tether.AddComponent<AITarget>();
            tetherTarget.targetType = AITargetsEnum.ENEMY;
            tetherTarget.rootTransform = root.transform;
            var t = tether.AddComponent<WardenTether>();
            t.deathClip = EngineHost.Clip("sounds/enemies/warden_tether", 1f); // art
            t.deathEffect = Effect("death", tether.transform);
        });
    }

    // Hell Knight: walks the ground; its clips' events slash, cast fire shots and raise an inferno.
    static GameObject HellKnight()
    {
        return EngineHost.Prefab("hell_knight", root =>
        {
            // The Hell Knight's speed comes from HellKnightAI.MOVE_SPEED. It has 80 hit points and
            // stands 3 tall, with its hull spanning 1 to 4.
            Actor a = Body(root, 80f, PathSettings.PathSurface.FLAT, HellKnightAI.MOVE_SPEED, 3f);
            // Its body follows the path through PathSpringDirectional instead of PathSpring.
            a.body.AddComponent<PathSpringDirectional>().target = a.path;
            var ai = a.body.AddComponent<HellKnightAI>();
            ai.animator = Model(a);
            ai.deathEffect = Effect("death", a.body.transform);
            ai.headLight = Light(a.eye);
            ai.headJoint = a.eye.gameObject;
            ai.handJoint = Part("hand", ai.animator.transform, new Vector3(0.5f, 1.5f, 0.5f));
            ai.skinMesh = ai.animator.GetComponent<SkinnedMeshRenderer>();
            ai.aggroClips = new[] { EngineHost.Clip("sounds/enemies/hell_knight_aggro", 1f) }; // art
            ai.slashClip = EngineHost.Clip("sounds/enemies/hell_knight_slash", 0.5f); // art
            ai.castInfernoClip = EngineHost.Clip("sounds/enemies/hell_knight_inferno", 1f); // art
            ai.castClip = EngineHost.Clip("sounds/enemies/hell_knight_cast", 0.5f); // art
            ai.dieClip = EngineHost.Clip("sounds/enemies/hell_knight_die", 1f); // art
            // The callbacks sit on the animator's object, where the three clip events below
            // arrive.
            var callbacks = ai.animator.gameObject.AddComponent<HellKnightCallbacks>();
            callbacks.hellKnight = ai;
            callbacks.infernoPoint = Part("inferno", ai.animator.transform, new Vector3(0f, 1f, 3f)).transform;
            callbacks.castPoint = ai.handJoint.transform;
            callbacks.slashImpactEffects = Effect("slash", ai.animator.transform);
            // Effect left the slash at the model's origin. It is moved 4 forward and 1 up, so its
            // 6-unit radius reaches up to 10 units ahead of the model.
            callbacks.slashImpactEffects.transform.localPosition = new Vector3(0f, 1f, 4f);
            var slash = callbacks.slashImpactEffects.AddComponent<AreaDamage>();
            slash.damage = new Damage(20f, DamageType.BLUDGEON);
            slash.radius = 6f;
            slash.layersToDamage = LayerMask.GetMask("Player");
            // SlashHit fires 0.8 seconds into slash_attack, CastAttack 0.7 seconds into
            // cast_attack and InfernoAttack 1.2 seconds into inferno_attack.
            EngineHost.AddAnimationEvent(ai.animator, "slash_attack", 0.8f, "SlashHit");
            EngineHost.AddAnimationEvent(ai.animator, "cast_attack", 0.7f, "CastAttack");
            EngineHost.AddAnimationEvent(ai.animator, "inferno_attack", 1.2f, "InfernoAttack");
            Loot(a, LootBundle.HARD_ENEMY);
        });
    }

    // Vile Shaman: a flyer that rains lightning on the ground round its target, or casts at it in the air.
    static GameObject VileShaman()
    {
        return EngineHost.Prefab("vile_shaman", root =>
        {
            Actor a = Flyer(root, 50f, 6f);
            var ai = a.body.AddComponent<VileShamanAI>();
            // The Animator is on the body and is set on both a and ai before Launcher reads it.
            a.animator = ai.animator = a.body.AddComponent<Animator>();
            ai.voxelMovement = a.movement;
            ai.vision = a.vision;
            ai.aiAudio = a.audio;
            ai.headLight = Light(a.eye);
            ai.spineAim = Part("spine", a.body.transform).transform;
            ai.skinMesh = a.body.AddComponent<SkinnedMeshRenderer>();
            ai.deathEffect = Effect("death", a.body.transform);
            ai.spellLauncher = Launcher(a, PooledType.SEEKING_FIREBALL, Part("hand", ai.spineAim, new Vector3(0.4f, 0f, 0.5f)).transform);
            EngineHost.AddAnimationEvent(a.animator, "attack", 0.5f, "TriggerProjectile");
            var block = Part("lightning", root.transform);
            // The lightning rain hangs from the root: BOLT_RAIN blocks within radius 4, with a
            // fading light under it.
            ai.blockSpell = block.AddComponent<BlockAOE>();
            ai.blockSpell.blockPrefab = PooledType.BOLT_RAIN;
            ai.blockSpell.radius = 4;
            ai.blockSpell.fireClip = EngineHost.Clip("sounds/enemies/vile_shaman_rain", 1f); // art
            var light = Part("light", block.transform);
            ai.blockSpell.lightFader = light.AddComponent<FadeLightOnOff>();
            ai.blockSpell.lightFader.lightToFade = light.AddComponent<Light>();
            Loot(a, LootBundle.MED_ENEMY);
        });
    }

    // Noxious Wisp: a flyer trailing a grid of poison clouds over the ground, with its flock of cubes.
    static GameObject NoxiousWisp()
    {
        // The cloud prefab is built each time this runs and is held by the wisp only by reference.
        // Each cloud deals 3 ACID within 2 units to players and adds no heat.
        GameObject cloud = EngineHost.Prefab("noxious_cloud", p =>
        {
            p.AddComponent<ParticleSystem>();
            var aoe = p.AddComponent<AreaOfEffect>();
            aoe.damage = new Damage(3f, DamageType.ACID);
            aoe.radius = 2f;
            aoe.whoToDamage = DamageReciever.PLAYERS;
            aoe.addHeat = false;
        });
        return EngineHost.Prefab("noxious_wisp", root =>
        {
            Actor a = Flyer(root, 30f, 4f);
            var ai = a.body.AddComponent<NoxiousWispAI>();
            ai.noxiousCloudPrefab = cloud;
            ai.cubeFlock = Part("cubes", root.transform);
            var flock = ai.cubeFlock.AddComponent<Flock>();
            // Six cube transforms under the flock become its actors.
            for (int i = 0; i < 6; i++) flock.actors.Add(Part("cube" + i, ai.cubeFlock.transform).transform);
            ai.dieClip = EngineHost.Clip("sounds/enemies/noxious_wisp_die", 1f); // art
            ai.ambientLoopClip = EngineHost.Clip("sounds/enemies/noxious_wisp_loop", 4f); // art
            Loot(a, LootBundle.MED_ENEMY);
        });
    }

    // Root Boil: grows on a wall and shoots its root spikes at what comes into its cone; it bursts when
    // come near.
    static GameObject RootBoil()
    {
        return EngineHost.Prefab("root_boil", root =>
        {
            // The Root Boil has no body or path point; everything sits on the root, on the NPCs
            // layer, with a default ScatteredPrefab.
            root.layer = LayerMask.NameToLayer("NPCs");
            root.AddComponent<ScatteredPrefab>();
            root.AddComponent<SphereCollider>().radius = 1f;
            var eye = Part("eye", root.transform, new Vector3(0f, 1f, 0f)).transform;
            var vision = root.AddComponent<AIVision>();
            vision.targetType = AITargetsEnum.PLAYER;
            vision.eyeLocation = eye;
            // Non-directional sight reaches exactly RootBoilAI.ATTACK_DIST in every direction.
            vision.visionRadius = RootBoilAI.ATTACK_DIST;
            vision.useDirectionalVision = false;
            var damageable = root.AddComponent<Damageable>();
            damageable.maxHitPoints = damageable.hitPoints = 30f;
            damageable.vision = vision;
            var target = root.AddComponent<AITarget>();
            target.targetType = AITargetsEnum.ENEMY;
            target.targetActive = true;
            target.damageable = damageable;
            target.rootTransform = root.transform;
            var ai = root.AddComponent<RootBoilAI>();
            ai.vision = vision;
            ai.dieClip = EngineHost.Clip("sounds/enemies/root_boil_die", 1f); // art
            ai.ambientLoopClip = EngineHost.Clip("sounds/enemies/root_boil_loop", 4f); // art
            ai.deathEffects = Effect("death", root.transform);
            // six spikes round its top, pointing up and out
            ai.rootSpikes = new RootSpike[6];
            for (int i = 0; i < 6; i++)
            {
                GameObject spike = EnemyProjectiles.Spike(root.transform);
                // Each spike is pitched -30 degrees and turned 60 degrees past the one before; i =
                // 2, for example, is turned 120 degrees.
                spike.transform.localRotation = Quaternion.Euler(-30f, i * 60f, 0f);
                ai.rootSpikes[i] = spike.GetComponent<RootSpike>();
            }
        });
    }

    // Dark Rose Bush: roses round a grass block that prick who walks among them.
    static GameObject DarkRoseBush()
    {
        // The single rose is its own prefab, with an AutoDestructable and a DarkRose, and the bush
        // holds it by reference.
        GameObject rose = EngineHost.Prefab("dark_rose", p =>
        {
            p.AddComponent<MeshFilter>();
            p.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/dark_rose"); // art
            p.AddComponent<AutoDestructable>();
            p.AddComponent<DarkRose>();
        });
        return EngineHost.Prefab("dark_rose_bush", root =>
        {
            root.AddComponent<ScatteredPrefab>();
            var eye = Part("eye", root.transform, new Vector3(0f, 1f, 0f)).transform;
            var vision = root.AddComponent<AIVision>();
            vision.targetType = AITargetsEnum.PLAYER;
            vision.eyeLocation = eye;
            vision.useDirectionalVision = false;
            // Non-directional sight refreshed every 0.25 seconds.
            vision.timeBetweenUpdates = 0.25f;
            var ai = root.AddComponent<DarkRoseBushAI>();
            ai.roseBushPrefab = rose;
            ai.meshes = new[] { new Mesh { name = "dark_rose_a" }, new Mesh { name = "dark_rose_b" } }; // art
            ai.vision = vision;
            ai.damage = new Damage(5f, DamageType.BLUDGEON);
            ai.attackParticles = Effect("prick", root.transform).transform;
            // Effect built the prick particles switched off, and they are turned on here.
            ai.attackParticles.gameObject.SetActive(true);
            ai.attackClip = EngineHost.Clip("sounds/enemies/dark_rose_prick", 0.3f); // art
        });
    }

    // Dark Spikes: spikes under a ceiling that fall on what passes below them.
    static GameObject DarkSpikes()
    {
        GameObject spike = EngineHost.Prefab("dark_spike", p =>
        {
            p.layer = LayerMask.NameToLayer("NPCs");
            p.AddComponent<MeshFilter>();
            p.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/dark_spike"); // art
            p.AddComponent<CapsuleCollider>();
            var s = p.AddComponent<DarkSpike>();
            s.damageable = p.AddComponent<Damageable>();
            // Each falling spike has 10 hit points of its own.
            s.damageable.maxHitPoints = s.damageable.hitPoints = 10f;
            s.meshes = new[] { new Mesh { name = "dark_spike" } }; // art
            s.spikeLight = p.AddComponent<Light>();
            s.trail = Effect("trail", p.transform);
            s.explosion = Effect("explosion", p.transform);
            // The blast sits on the explosion, so it hurts only when that effect comes on: 25
            // BLUDGEON within 4 units.
            var blast = s.explosion.AddComponent<AreaDamage>();
            blast.damage = new Damage(25f, DamageType.BLUDGEON);
            blast.radius = 4f;
            blast.layersToDamage = LayerMask.GetMask("Player");
            s.spikeDisturbedClip = EngineHost.Clip("sounds/enemies/spike_disturbed", 0.5f); // art
            s.spikeImpactClip = EngineHost.Clip("sounds/enemies/spike_impact", 0.5f); // art
            s.spikeExplodeClip = EngineHost.Clip("sounds/enemies/spike_explode", 1f); // art
        });
        return EngineHost.Prefab("dark_spikes", root =>
        {
            root.AddComponent<ScatteredPrefab>();
            // The eye sits 1 below the root along its local up.
            var eye = Part("eye", root.transform, new Vector3(0f, -1f, 0f)).transform;
            var vision = root.AddComponent<AIVision>();
            vision.targetType = AITargetsEnum.PLAYER;
            vision.eyeLocation = eye;
            vision.useDirectionalVision = false;
            var spikes = root.AddComponent<DarkSpikes>();
            spikes.spikePrefab = spike;
            spikes.vision = vision;
        });
    }

    // The night's ghast (EnemyManager's ghastPrefab): a root that EnemyManager switches on and off, the
    // point its flight moves (springTarget) and the body after it, whose breath hurts what is below it.
    public static GameObject Ghast()
    {
        // The ghast is not built with Body. It sits on the NPCGhosts layer with no Damageable,
        // AITarget or ScatteredPrefab, and the prefab is returned to the caller instead of
        // registered here.
        return EngineHost.Prefab("ghast", root =>
        {
            var path = Part("path", root.transform).transform;
            var body = Part("body", root.transform);
            body.layer = LayerMask.NameToLayer("NPCGhosts");
            body.AddComponent<CapsuleCollider>().height = 3f;
            body.AddComponent<PathSpring>().target = path;
            var eye = Part("eye", body.transform, new Vector3(0f, 1f, 0.5f)).transform;
            var movement = body.AddComponent<VoxelMovement>();
            movement.root = path;
            movement.movementSpeed = 6f;
            movement.turningSpeed = 5f;
            // A flyer's settings: SINGLE_BLOCK collision and minAltitude 2, at speed 6.
            movement.pathSettings = new PathSettings { pathSurface = PathSettings.PathSurface.FLYING, collisionSource = PathSettings.PathCollisionSource.SINGLE_BLOCK, minAltitude = 2 };
            var vision = body.AddComponent<AIVision>();
            vision.targetType = AITargetsEnum.PLAYER;
            vision.eyeLocation = eye;
            vision.visionRadius = 40f;
            var audio = body.AddComponent<AIAudio>();
            audio.aggroClips = new[] { EngineHost.Clip("sounds/enemies/ghast_aggro", 1f) }; // art
            audio.ambientLoop = EngineHost.Clip("sounds/enemies/ghast_loop", 4f); // art
            var ai = body.AddComponent<GhastAI>();
            ai.voxelMovement = movement;
            ai.vision = vision;
            ai.aiAudio = audio;
            // springTarget is the same path point that VoxelMovement moves and the body's
            // PathSpring follows.
            ai.springTarget = path;
            var model = Part("model", body.transform);
            ai.animator = model.AddComponent<Animator>();
            model.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/ghast"); // art
            ai.spineLookAt = Part("spine", model.transform, new Vector3(0f, 1f, 0f)).AddComponent<SmoothLookAt>();
            var breath = Part("breath", body.transform, new Vector3(0f, 0f, 1f));
            ai.breathLoopFader = breath.AddComponent<AudioLoopFader>();
            ai.breathLoopFader.loopingSource = breath.AddComponent<AudioSource>();
            ai.breathLoopFader.loopingSource.clip = EngineHost.Clip("sounds/enemies/ghast_breath", 4f); // art
            ai.breathAttackParticles = breath.AddComponent<ParticleSystem>();
            // The breath target hangs from the root, apart from the body. Its AreaOfEffect deals 5
            // ENERGY within 2.5 units to players and adds no heat.
            ai.breathAttackTarget = Part("breath_target", root.transform);
            var aoe = ai.breathAttackTarget.AddComponent<AreaOfEffect>();
            aoe.damage = new Damage(5f, DamageType.ENERGY);
            aoe.radius = 2.5f;
            aoe.whoToDamage = DamageReciever.PLAYERS;
            aoe.addHeat = false;
        });
    }

    /// <summary>
    /// BossPrefabs.Part forwards here, and this forwards to EnemyProjectiles.Part, so every enemy
    /// and boss part is built the same way.
    /// </summary>
    internal static GameObject Part(string name, Transform parent, Vector3 local = default(Vector3), bool active = true)
    {
        return EnemyProjectiles.Part(name, parent, local, active);
    }
}
