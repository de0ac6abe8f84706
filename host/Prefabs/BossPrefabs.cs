// The bosses that the summoning circle brings ("actors/bosses/*"), the demon portal's wild skull
// ("actors/wild_skull") and the enemies they bring: the pooled popper and its egg
// ("enemy_attacks/popper_prefab", "enemy_attacks/popper_egg"), the Silken Mother's bat swarm and the
// dark ticks of its nest. Each is built as host/Prefabs/EnemyPrefabs.cs builds an enemy (a root, the
// path point and the body with AI, Damageable, AITarget, AIVision, AIAudio), and the animation events
// of their clips are registered on their Animators.
using UnityEngine;

public static class BossPrefabs
{
    /// <summary>
    /// Popper and egg are registered under their paths exactly as built: Asset does not rename them
    /// and Boss does not strip their ScatteredPrefab. The wild skull goes through Asset and keeps
    /// its ScatteredPrefab. Every boss goes through Boss. The dark tick is never registered by
    /// itself; it is reachable only as the nest's objectToSpawn.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterAsset("enemy_attacks/popper_prefab", Popper());
        EngineHost.RegisterAsset("enemy_attacks/popper_egg", PopperEgg());
        Asset("actors/wild_skull", WildSkull());
        Boss("horik", Horik());
        Boss("bloat", Bloat());
        Boss("silken_mother", SilkenMother());
        Boss("dark_tick_nest", EngineHost.Prefab("dark_tick_nest", p => p.AddComponent<DarkNest>().objectToSpawn = DarkTick()));
        Boss("prime_torment", PrimeTorment());
        Boss("dark_mother", DarkMother());
    }

    // A boss that the code summons is not one of the terrain's scattered prefabs, which their chunk
    // switches off while the player is away.
    static void Boss(string name, GameObject prefab)
    {
        // DestroyImmediate removes the component at once, so the prefab is registered already
        // without it. Object.Destroy would only mark it for removal at the end of the frame.
        Object.DestroyImmediate(prefab.GetComponent<ScatteredPrefab>());
        // The registered path is QuestPrefabs.BossPath followed by the boss's name, and Asset also
        // gives the prefab that path as its name.
        Asset(QuestPrefabs.BossPath + name, prefab);
    }

    // Named by its path, as the engine names what Resources.Load gives.
    static void Asset(string path, GameObject prefab)
    {
        // For example, Asset("actors/wild_skull", …) leaves the skull prefab named
        // actors/wild_skull.
        prefab.name = path;
        EngineHost.RegisterAsset(path, prefab);
    }

    static GameObject Part(string name, Transform parent, Vector3 local = default(Vector3), bool active = true)
    {
        // Forwards to EnemyPrefabs.Part, so boss parts are built exactly like enemy parts.
        return EnemyPrefabs.Part(name, parent, local, active);
    }

    static EnemyPrefabs.Actor Actor(GameObject root, float hitPoints, PathSettings.PathSurface surface, float speed, float height)
    {
        // Builds the root, the path point and the body through EnemyPrefabs.Body, which starts
        // every actor with ONE_ABOVE collision.
        EnemyPrefabs.Actor a = EnemyPrefabs.Body(root, hitPoints, surface, speed, height);
        // Only FLAT walkers keep ONE_ABOVE; flyers and the STICKY dark tick switch to
        // SINGLE_BLOCK.
        if (surface != PathSettings.PathSurface.FLAT) a.movement.pathSettings.collisionSource = PathSettings.PathCollisionSource.SINGLE_BLOCK;
        // The body follows the path point that VoxelMovement moves through this PathSpring, as
        // every Actor-built boss body does.
        a.body.AddComponent<PathSpring>().target = a.path;
        return a;
    }

    // The animated model under the body, with its Animator.
    static Animator Model(EnemyPrefabs.Actor a)
    {
        // The model is raised by a.lift, which is 1 for FLAT and 0 otherwise, so it starts where
        // the hull's capsule starts. Horik's model sits at y = 1, and its 3-tall hull spans 1 to
        // 4.
        var model = Part("model", a.body.transform, new Vector3(0f, a.lift, 0f));
        // The material path is built from the root's name, under materials/.
        model.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/" + a.root.name); // art
        // This also sets a.animator, so anything that reads the Actor afterwards finds this same
        // Animator.
        return a.animator = model.AddComponent<Animator>();
    }

    static GameObject Light(Transform parent)
    {
        var light = Part("light", parent);
        light.AddComponent<Light>();
        return light;
    }

    // An effect that starts off; with damage, it hurts the player round it when it comes on.
    static GameObject Effect(string name, Transform parent, float damage = 0f, DamageType type = DamageType.BLUDGEON, float radius = 0f)
    {
        // Every effect is built inactive. When damage is zero or below, the result is a bare
        // particle effect and type and radius are ignored. Otherwise its AreaDamage hits only the
        // Player layer; the wild skull's death effect, for example, deals 20 FIRE within 4 units.
        var effect = Part(name, parent, Vector3.zero, false);
        effect.AddComponent<ParticleSystem>();
        if (damage <= 0f) return effect;
        var area = effect.AddComponent<AreaDamage>();
        area.damage = new Damage(damage, type);
        area.radius = radius;
        area.layersToDamage = LayerMask.GetMask("Player");
        return effect;
    }

    /// <summary>
    /// Every boss sound lives under sounds/bosses/, and length defaults to 1 second. For example,
    /// Clip("tentacle_hit", 0.3f) asks for sounds/bosses/tentacle_hit at 0.3 seconds.
    /// </summary>
    static AudioClip Clip(string name, float length = 1f) { return EngineHost.Clip("sounds/bosses/" + name, length); } // art

    static EnemyBoxShield Shield(Transform parent, Damageable damageable, AITarget target)
    {
        // The shield guards the Damageable it is given and switches off the AITarget it is given.
        // Horik passes its body's own pair; the Prime Torment passes each eye's own pair.
        var shield = Part("shield", parent).AddComponent<EnemyBoxShield>();
        shield.damageableToDefend = damageable;
        shield.targetToDisable = target;
        shield.childBox = Part("box", shield.transform);
        shield.childBox.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/enemy_box_shield"); // art
        return shield;
    }

    // Four tentacles that rise from the top blocks round where they are sent.
    static VineAttack Vines(string name, Transform parent)
    {
        // Each call builds its own four vines, so a boss with both tentacles_a and tentacles_b
        // owns eight.
        var vines = Part(name, parent).AddComponent<VineAttack>();
        vines.vines = new AttackVine[4];
        for (int i = 0; i < vines.vines.Length; i++)
        {
            // Each vine starts inactive and carries its own Animator, DynamicBone and dirt
            // ParticleSystem, which its AttackVine entry holds.
            var vine = Part("vine" + i, vines.transform, Vector3.zero, false);
            vine.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/tentacle"); // art
            vines.vines[i] = new AttackVine { prefabRoot = vine, animator = vine.AddComponent<Animator>(), dynamicBone = vine.AddComponent<DynamicBone>(),
                dirt = vine.AddComponent<ParticleSystem>() };
        }
        vines.startClip = Clip("tentacle_start");
        vines.endClip = Clip("tentacle_end");
        vines.attackClip = Clip("tentacle_hit", 0.3f);
        vines.swishClips = new[] { Clip("tentacle_swish", 0.3f) };
        return vines;
    }

    /// <summary>
    /// Gives two clips per boss, &lt;name&gt;_gibber_a and &lt;name&gt;_gibber_b, each 0.8 seconds
    /// long.
    /// </summary>
    static AudioClip[] Gibber(string name) { return new[] { Clip(name + "_gibber_a", 0.8f), Clip(name + "_gibber_b", 0.8f) }; }

    // Horik: walks the arena, shielded while it idles and eyes the player; it brings the doom wall down,
    // throws a seeking fireball and rains fire round the player, and drops the charred switch.
    static GameObject Horik()
    {
        return EngineHost.Prefab("horik", root =>
        {
            // Horik has 500 hit points, walks FLAT ground at speed 4 and stands 3 tall. With a
            // lift of 1, its hull is centred at 2.5 and its eye sits at 3.7.
            EnemyPrefabs.Actor a = Actor(root, 500f, PathSettings.PathSurface.FLAT, 4f, 3f);
            var ai = a.body.AddComponent<HorikAI>();
            ai.animator = Model(a);
            ai.headLight = Light(a.eye);
            ai.skinMesh = ai.animator.GetComponent<SkinnedMeshRenderer>();
            ai.deathEffect = Effect("death", a.body.transform);
            ai.smoothLookAt = a.eye.gameObject.AddComponent<SmoothLookAt>();
            // The shield takes the Damageable and AITarget that Actor made on the body.
            ai.boxShield = Shield(a.body.transform, a.damageable, a.body.GetComponent<AITarget>());
            ai.doomWall = QuestPrefabs.DoomWall(root.transform);
            // The fire rain hangs from the root beside the path point and body, not under the
            // body.
            var rain = Part("fire_rain", root.transform);
            ai.blockSpell = rain.AddComponent<BlockAOE>();
            ai.blockSpell.blockPrefab = PooledType.FIRE_RAIN;
            ai.blockSpell.fireClip = Clip("horik_fire_rain");
            var light = Part("light", rain.transform);
            ai.blockSpell.lightFader = light.AddComponent<FadeLightOnOff>();
            ai.blockSpell.lightFader.lightToFade = light.AddComponent<Light>();
            var launcher = a.body.AddComponent<AISpellLauncher>();
            launcher.type = PooledType.SEEKING_FIREBALL;
            // The hand is placed in the model's space at (0.6, 2, 0.6), so it moves with the
            // model. The launcher shares the model's Animator with the AI.
            launcher.origin = Part("hand", ai.animator.transform, new Vector3(0.6f, 2f, 0.6f));
            launcher.animator = ai.animator;
            a.body.AddComponent<SprayLoot>().bundle = LootBundle.MED_BOSS;
        });
    }

    // Bloat: floats over its nest, lashes the player with tentacles and spits poppers tethered to it.
    static GameObject Bloat()
    {
        return EngineHost.Prefab("bloat", root =>
        {
            // The Bloat is flying, so its lift is 0 and its 4-tall hull is centred 2 above the
            // body's origin.
            EnemyPrefabs.Actor a = Actor(root, 400f, PathSettings.PathSurface.FLYING, 3f, 4f);
            var ai = a.body.AddComponent<BloatAI>();
            ai.animator = Model(a);
            // ai.root is the path point that VoxelMovement moves, not the prefab root.
            ai.root = a.path;
            ai.damageable = a.damageable;
            ai.skinMesh = ai.animator.GetComponent<SkinnedMeshRenderer>();
            ai.deathEffect = Effect("death", a.body.transform);
            ai.gibberClips = Gibber("bloat");
            ai.spawnClip = Clip("bloat_spawn");
            ai.dieClip = Clip("bloat_die");
            ai.hitClip = Clip("bloat_hit", 0.3f);
            ai.vineAttackA = Vines("tentacles_a", root.transform);
            ai.vineAttackB = Vines("tentacles_b", root.transform);
            ai.popperPrefab = PooledType.POPPER;
            // With a lift of 0, the mouth is 1 up and 2 forward of the body.
            ai.popperSpawnPoint = Part("mouth", a.body.transform, new Vector3(0f, 1f, 2f)).transform;
        });
    }

    // Popper (pooled): flies round its tether and spits acid at the player.
    static GameObject Popper()
    {
        return EngineHost.Prefab("popper", root =>
        {
            // The root is switched off before any component is added. Unity does not run Awake on
            // an inactive object, so the scripts stay dormant until a copy is switched on.
            root.SetActive(false);
            EnemyPrefabs.Actor a = Actor(root, 15f, PathSettings.PathSurface.FLYING, 5f, 1f);
            // The Rigidbody is kinematic and has no gravity, so physics never moves the body; it
            // follows the path point through the PathSpring that Actor added.
            var body = a.body.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            var ai = a.body.AddComponent<PopperAI>();
            ai.animator = a.body.AddComponent<Animator>();
            ai.mesh = Part("mesh", a.body.transform);
            ai.mesh.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/popper"); // art
            ai.explosion = Effect("explosion", a.body.transform);
            ai.launcher = a.body.AddComponent<AIProjectileLauncher>();
            // Acid shots leave from the eye Body placed on the body.
            ai.launcher.type = PooledType.ACID_SHOT;
            ai.launcher.origin = a.eye;
            ai.launcher.colliderToIgnore = a.body.GetComponentInChildren<Collider>();
            ai.attackClip = Clip("popper_attack", 0.3f);
            ai.dieClip = Clip("popper_die");
            ai.aggroClip = Clip("popper_aggro");
            ai.ambientLoop = Clip("popper_loop", 4f);
        });
    }

    // The popper's egg (pooled): falls, rights itself and hatches a popper.
    static GameObject PopperEgg()
    {
        return EngineHost.Prefab("popper_egg", p =>
        {
            // Like the popper, the egg is switched off before its components are added.
            p.SetActive(false);
            p.layer = LayerMask.NameToLayer("NPCs");
            p.AddComponent<SphereCollider>().radius = 0.5f;
            // This Rigidbody is left non-kinematic with Unity's default gravity, unlike the
            // popper's. The egg sits on the NPCs layer inside a 0.5 sphere.
            p.AddComponent<Rigidbody>();
            p.AddComponent<TerrainCollisionGenerator>().radius = 1;
            var egg = p.AddComponent<PopperEgg>();
            egg.animator = p.AddComponent<Animator>();
            p.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/popper_egg"); // art
            // The egg hatches the same pooled POPPER type that the Bloat spits.
            egg.spawnType = PooledType.POPPER;
            egg.deathEffect = Effect("shell", p.transform);
            egg.spawnClip = Clip("popper_egg_drop", 0.5f);
            egg.crackClip = Clip("popper_egg_crack", 0.5f);
        });
    }

    // The Silken Mother: bites what is close, spits a bat swarm at middle range and acid from its clip.
    static GameObject SilkenMother()
    {
        // The bat is taken from the hell bat seed EnemyPrefabs registers under this path, through
        // its FlyingSeeder's prefab. That seed must therefore be loadable by this path when this
        // code runs.
        GameObject bat = Resources.Load<GameObject>("terrain_prefabs/actors/hell_bat_seed").GetComponent<FlyingSeeder>().prefab;
        GameObject swarm = EngineHost.Prefab("bat_swarm", p =>
        {
            // SetParent with false keeps the instantiated position as the local one, so i = 0, 1
            // and 2 place the three bats at x = -1, 0 and 1 inside the swarm.
            for (int i = 0; i < 3; i++) ((GameObject)Object.Instantiate(bat, new Vector3(i - 1f, 0f, 0f), Quaternion.identity)).transform.SetParent(p.transform, false);
        });
        return EngineHost.Prefab("silken_mother", root =>
        {
            EnemyPrefabs.Actor a = Actor(root, 500f, PathSettings.PathSurface.FLAT, 5f, 3f);
            var ai = a.body.AddComponent<SilkenMotherAI>();
            ai.animator = Model(a);
            ai.spitPoint = Part("mouth", a.body.transform, new Vector3(0f, 2f, 2f)).transform;
            ai.lookAt = a.eye.gameObject.AddComponent<SmoothLookAt>();
            ai.deathEffect = Effect("death", a.body.transform);
            // The swarm prefab is held by reference only and is never registered as an asset.
            ai.swarm = swarm;
            ai.biteClip = Clip("silken_mother_bite", 0.5f);
            ai.spitClip = Clip("silken_mother_spit", 0.5f);
            ai.spawnSwarmClip = Clip("silken_mother_bats");
            ai.dieClip = Clip("silken_mother_die");
            ai.spawnClip = Clip("silken_mother_spawn");
            ai.gibberClips = Gibber("silken_mother");
            var launcher = a.body.AddComponent<AIProjectileLauncher>();
            launcher.type = PooledType.ACIDBALL;
            launcher.origin = ai.spitPoint;
            launcher.colliderToIgnore = a.body.GetComponentInChildren<Collider>();
            // The callbacks sit on the Animator's object so that the SpitAcid event, fired 0.5
            // seconds into acid_spit, reaches them.
            ai.animator.gameObject.AddComponent<SilkenMotherCallbacks>().silkenMother = ai;
            EngineHost.AddAnimationEvent(ai.animator, "acid_spit", 0.5f, "SpitAcid");
        });
    }

    // A dark tick: crawls over any surface, leaps at the player and bursts.
    static GameObject DarkTick()
    {
        return EngineHost.Prefab("dark_tick", root =>
        {
            // The surface is STICKY, so Actor switches collision to SINGLE_BLOCK and the lift is
            // 0. The tick has 5 hit points, and its 0.6-tall hull puts the eye at 0.3.
            EnemyPrefabs.Actor a = Actor(root, 5f, PathSettings.PathSurface.STICKY, 4f, 0.6f);
            var body = a.body.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            // The terrain collision generator is added switched off.
            a.body.AddComponent<TerrainCollisionGenerator>().enabled = false;
            var ai = a.body.AddComponent<DarkTickAI>();
            ai.animator = a.body.AddComponent<Animator>();
            ai.voxelMovement = a.movement;
            ai.vision = a.vision;
            ai.mesh = Part("mesh", a.body.transform);
            ai.mesh.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/dark_tick"); // art
            ai.backLight = Light(a.body.transform);
            // The explosion hangs from the root, not the body. When it comes on, it deals 15 ACID
            // within 3 units to the player.
            ai.explosion = Effect("explosion", root.transform, 15f, DamageType.ACID, 3f);
            ai.source = a.body.AddComponent<AudioSource>();
            ai.scuttleSource = a.body.AddComponent<AudioSource>();
            ai.attack = Clip("dark_tick_attack", 0.5f);
            ai.die = Clip("dark_tick_die", 0.5f);
            // Both attack and death sounds play at full volume.
            ai.attackVolume = ai.dieVolume = 1f;
        });
    }

    // The Prime Torment: three eyes, each shielded until the one before it is put out, its doom wall,
    // tentacles and the popper eggs its lower mouth drops.
    static GameObject PrimeTorment()
    {
        return EngineHost.Prefab("prime_torment", root =>
        {
            // Actor needs a hit point value, but the Damageable and AITarget made with it are
            // destroyed right after.
            EnemyPrefabs.Actor a = Actor(root, 1f, PathSettings.PathSurface.FLYING, 2f, 8f);
            // its hit points are its eyes'
            Object.DestroyImmediate(a.body.GetComponent<AITarget>());
            // Both are removed with DestroyImmediate before registration. That leaves the eyes'
            // AITargets as the only targets the boss offers.
            Object.DestroyImmediate(a.damageable);
            var ai = a.body.AddComponent<PrimeTormentAI>();
            ai.animator = Model(a);
            ai.root = a.path;
            ai.skinMesh = ai.animator.GetComponent<SkinnedMeshRenderer>();
            ai.deathEffect = Effect("death", a.body.transform);
            ai.gibberClips = Gibber("prime_torment");
            ai.spawnClip = Clip("prime_torment_spawn");
            ai.dieClip = Clip("prime_torment_die");
            ai.eyeDieClip = Clip("prime_torment_eye_die");
            ai.eyeHitClip = Clip("prime_torment_eye_hit", 0.3f);
            ai.eggDropPoint = Part("lower_mouth", a.body.transform, new Vector3(0f, -1f, 2f)).transform;
            ai.eggType = PooledType.POPPER_EGG;
            ai.doomWall = QuestPrefabs.DoomWall(root.transform);
            ai.vineAttackA = Vines("tentacles_a", root.transform);
            ai.vineAttackB = Vines("tentacles_b", root.transform);
            // names and at pair up by index: top at (0, 7, 2), left at (-2, 4, 2) and bottom at
            // (0, 2, 2), relative to the body.
            string[] names = { "top", "left", "bottom" };
            Vector3[] at = { new Vector3(0f, 7f, 2f), new Vector3(-2f, 4f, 2f), new Vector3(0f, 2f, 2f) };
            ai.eyes = new DestructableEye[3];
            for (int i = 0; i < 3; i++)
            {
                var g = Part(names[i] + "_eye", a.body.transform, at[i]);
                // Each eye shares the body's NPCs layer and AIVision, and its AITarget reports the
                // prefab root.
                g.layer = a.body.layer;
                g.AddComponent<SphereCollider>().radius = 1f;
                var eye = ai.eyes[i] = new DestructableEye { damageable = g.AddComponent<Damageable>(), lookAt = g.AddComponent<SmoothLookAt>() };
                eye.damageable.vision = a.vision;
                eye.target = g.AddComponent<AITarget>();
                eye.target.targetType = AITargetsEnum.ENEMY;
                eye.target.targetActive = true;
                eye.target.damageable = eye.damageable;
                eye.target.rootTransform = root.transform;
                eye.intactGeo = Part("intact", g.transform);
                // The destroyed geometry starts off and the intact geometry starts on.
                eye.destroyedGeo = Part("destroyed", g.transform, Vector3.zero, false);
                eye.bloodSplat = Effect("blood", g.transform);
                eye.shield = Shield(g.transform, eye.damageable, eye.target);
                // The handler name is built from the eye's name: "top" gives "Kill" + "T" + "op" +
                // "Eye" = KillTopEye, and likewise KillLeftEye and KillBottomEye.
                EngineHost.Wire(eye.damageable.deathEvent, ai, "Kill" + char.ToUpper(names[i][0]) + names[i].Substring(1) + "Eye");
            }
        });
    }

    // The Dark Mother: clings to a spirit tree's trunk, slides and spins round it and spits acid.
    static GameObject DarkMother()
    {
        return EngineHost.Prefab("dark_mother", root =>
        {
            // The Dark Mother is built by hand rather than through Actor, so she has no
            // ScatteredPrefab, path point, VoxelMovement or PathSpring. Boss still goes looking
            // for a ScatteredPrefab on her.
            var body = Part("body", root.transform);
            body.layer = LayerMask.NameToLayer("NPCs");
            var ai = body.AddComponent<DarkMotherAI>();
            // root, spin and cog nest in that order under body. The hull, eye, model, jaw and
            // death effect all hang from cog, so turning spin carries them all.
            ai.root = Part("root", body.transform).transform;
            ai.rootSpin = Part("spin", ai.root).transform;
            ai.cog = Part("cog", ai.rootSpin).transform;
            var hull = Part("hull", ai.cog);
            hull.layer = body.layer;
            hull.AddComponent<CapsuleCollider>().height = 3f;
            var eye = Part("eye", ai.cog, new Vector3(0f, 0f, 1f)).transform;
            ai.vision = body.AddComponent<AIVision>();
            ai.vision.targetType = AITargetsEnum.PLAYER;
            ai.vision.eyeLocation = eye;
            ai.vision.useDirectionalVision = false;
            var damageable = body.AddComponent<Damageable>();
            // She has 300 hit points, and the Damageable sees through the same non-directional
            // AIVision.
            damageable.maxHitPoints = damageable.hitPoints = 300f;
            damageable.vision = ai.vision;
            var target = body.AddComponent<AITarget>();
            target.targetType = AITargetsEnum.ENEMY;
            target.targetActive = true;
            target.damageable = damageable;
            target.rootTransform = root.transform;
            // Sight and aim go to the cog, the innermost of the spinning parts.
            target.targetTransform = ai.cog;
            var model = Part("model", ai.cog);
            var skin = model.AddComponent<SkinnedMeshRenderer>();
            skin.sharedMaterial = Resources.Load<Material>("materials/dark_mother"); // art
            ai.animator = model.AddComponent<Animator>();
            ai.jawJoint = Part("jaw", ai.cog, new Vector3(0f, 0f, 1.5f)).transform;
            ai.mouthLight = ai.jawJoint.gameObject.AddComponent<Light>();
            ai.deathEffect = Effect("death", ai.cog);
            ai.collisionGenerator = body.AddComponent<TerrainCollisionGenerator>();
            ai.aiAudio = body.AddComponent<AIAudio>();
            ai.aiAudio.deathClips = new[] { Clip("dark_mother_die") };
            ai.aiAudio.footsteps = new[] { Clip("dark_mother_step", 0.2f) };
            ai.aiAudio.aggroClips = new[] { Clip("dark_mother_aggro") };
            ai.aiAudio.attackClips = new[] { Clip("dark_mother_spit", 0.5f) };
            ai.acidLauncher = body.AddComponent<AISpellLauncher>();
            ai.acidLauncher.type = PooledType.ACIDBALL;
            ai.acidLauncher.origin = ai.jawJoint.gameObject;
            ai.acidLauncher.animator = ai.animator;
            // timePerShot of 2, the same value EnemyPrefabs.Launcher gives every enemy launcher.
            ai.acidLauncher.timePerShot = 2f;
            // the attack clip spits the acid; the body's skin is baked when it is deleted
            EngineHost.Wire(model.AddComponent<AIEvents>().triggerProjectile, ai.acidLauncher, "TriggerProjectile");
            // AIEvents on the model's object relays the TriggerProjectile event, fired 0.4 seconds
            // into attack, to the launcher at the jaw.
            EngineHost.AddAnimationEvent(ai.animator, "attack", 0.4f, "TriggerProjectile");
            // BakeSkinOnDestroy holds the same SkinnedMeshRenderer the model uses.
            body.AddComponent<BakeSkinOnDestroy>().skinMesh = skin;
        });
    }

    // A wild skull of the demon portal: floats round its platform, casts little fireballs from its
    // attack clip, and at low health charges the player and bursts.
    static GameObject WildSkull()
    {
        return EngineHost.Prefab("wild_skull", root =>
        {
            EnemyPrefabs.Actor a = Actor(root, 30f, PathSettings.PathSurface.FLYING, 5f, 1f);
            // Vision starts at WildSkullAI's idle range instead of the default.
            a.vision.visionRadius = WildSkullAI.IDLE_VISION_RANGE;
            var ai = a.body.AddComponent<WildSkullAI>();
            ai.animator = Model(a);
            ai.headLookAt = a.eye.gameObject.AddComponent<SmoothLookAt>();
            // mesh is the model object itself, and hideExtras is the light at the eye.
            ai.mesh = ai.animator.gameObject;
            ai.hideExtras = Light(a.eye);
            // The death effect hangs from the root and deals 20 FIRE within 4 units to the player.
            ai.deathEffect = Effect("death", root.transform, 20f, DamageType.FIRE, 4f);
            ai.dieClip = Clip("wild_skull_die");
            ai.aggroClip = Clip("wild_skull_aggro");
            ai.ambientLoopClip = Clip("wild_skull_loop", 4f);
            var callbacks = ai.animator.gameObject.AddComponent<WildSkullCallbacks>();
            callbacks.wildSkull = ai;
            callbacks.castPoint = a.eye;
            // CastAttack fires 0.5 seconds into attack, on the WildSkullCallbacks, which are given
            // the eye as their cast point.
            EngineHost.AddAnimationEvent(ai.animator, "attack", 0.5f, "CastAttack");
            a.body.AddComponent<SprayLoot>().bundle = LootBundle.EASY_ENEMY;
        });
    }
}
