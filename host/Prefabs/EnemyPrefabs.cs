// The enemy prefabs ("actors/*") and the seeds the terrain places for them ("terrain_prefabs/actors/*"),
// as the engine's prefab files held them. An enemy is a root (registered with its chunk through
// ScatteredPrefab, destroyed by its Die state) holding the point that VoxelMovement moves along its
// paths and the body that springs after it: the AI with its Damageable, AITarget (ENEMY), AIVision,
// AIAudio and collider on the NPCs layer, and an Animator whose animation events (the clips' own data)
// fire the attacks when the AI sets their trigger.
using UnityEngine;
using UnityEngine.Events;

public static class EnemyPrefabs
{
    public static void Register()
    {
        EnemyProjectiles.Register();
        GameObject bones = Bones();
        Seed("bones_seed", Surface(bones));
    }

    static void Seed(string name, GameObject seed) { EngineHost.RegisterAsset("terrain_prefabs/actors/" + name, seed); }

    // A seed that finds a floor (or wall or ceiling) for its prefab in its chunk.
    static GameObject Surface(GameObject prefab, bool floor = true, bool walls = false, bool ceiling = false)
    {
        return EngineHost.Prefab(prefab.name + "_seed", p =>
        {
            var s = p.AddComponent<SurfaceSeeder>();
            s.prefab = prefab;
            s.spawnOnFloor = floor;
            s.spawnOnWalls = walls;
            s.spawnOnCeiling = ceiling;
            s.orientToSurface = walls || ceiling;
        });
    }

    static GameObject Flying(GameObject prefab) { return EngineHost.Prefab(prefab.name + "_seed", p => p.AddComponent<FlyingSeeder>().prefab = prefab); }

    static GameObject Swimming(GameObject prefab) { return EngineHost.Prefab(prefab.name + "_seed", p => p.AddComponent<SwimmingSeeder>().prefab = prefab); }

    // The parts every enemy's AI reads.
    internal class Actor
    {
        public GameObject root, body;
        public Transform path, eye;
        public VoxelMovement movement;
        public AIVision vision;
        public Damageable damageable;
        public AIAudio audio;
        public Animator animator;
        public float lift;
    }

    internal static Actor Body(GameObject root, float hitPoints, PathSettings.PathSurface surface, float speed, float height = 2f)
    {
        var a = new Actor { root = root };
        var scattered = root.AddComponent<ScatteredPrefab>();
        scattered.prefabCanMove = true;
        a.path = Part("path", root.transform).transform;
        a.body = Part("body", root.transform);
        a.body.layer = LayerMask.NameToLayer("NPCs");
        scattered.prefabRoot = a.body.transform;
        // A walker's path runs through the top blocks of the ground, so its hull stands a voxel higher.
        float lift = a.lift = surface == PathSettings.PathSurface.FLAT ? 1f : 0f;
        var hull = Part("hull", a.body.transform, new Vector3(0f, lift + height * 0.5f, 0f));
        hull.layer = a.body.layer;
        var capsule = hull.AddComponent<CapsuleCollider>();
        capsule.height = height;
        capsule.radius = 0.5f;
        a.eye = Part("eye", a.body.transform, new Vector3(0f, lift + height - 0.3f, 0.3f)).transform;

        a.movement = a.body.AddComponent<VoxelMovement>();
        a.movement.root = a.path;
        a.movement.movementSpeed = speed;
        a.movement.turningSpeed = 5f;
        a.movement.pathSettings = new PathSettings
        {
            pathSurface = surface,
            collisionSource = surface == PathSettings.PathSurface.STICKY ? PathSettings.PathCollisionSource.SINGLE_BLOCK : PathSettings.PathCollisionSource.ONE_ABOVE,
            minAltitude = 2,
        };
        a.vision = a.body.AddComponent<AIVision>();
        a.vision.targetType = AITargetsEnum.PLAYER;
        a.vision.eyeLocation = a.eye;
        a.damageable = a.body.AddComponent<Damageable>();
        a.damageable.maxHitPoints = a.damageable.hitPoints = hitPoints;
        a.damageable.vision = a.vision;
        var target = a.body.AddComponent<AITarget>();
        target.targetType = AITargetsEnum.ENEMY;
        target.targetActive = true;
        target.damageable = a.damageable;
        target.rootTransform = root.transform;
        a.audio = a.body.AddComponent<AIAudio>();
        string name = root.name;
        a.audio.footsteps = new[] { EngineHost.Clip("sounds/enemies/" + name + "_step", 0.2f) }; // art
        a.audio.deathClips = new[] { EngineHost.Clip("sounds/enemies/" + name + "_death", 1f) }; // art
        a.audio.aggroClips = new[] { EngineHost.Clip("sounds/enemies/" + name + "_aggro", 1f) }; // art
        a.audio.attackClips = new[] { EngineHost.Clip("sounds/enemies/" + name + "_attack", 0.5f) }; // art
        a.audio.ambientLoop = EngineHost.Clip("sounds/enemies/" + name + "_loop", 4f); // art
        return a;
    }

    // The animated model under the body, with its Animator.
    static Animator Model(Actor a, Transform parent = null)
    {
        var model = Part("model", parent ?? a.body.transform, new Vector3(0f, a.lift, 0f));
        model.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/" + a.root.name); // art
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
        var effect = Part(name, parent, Vector3.zero, false);
        effect.AddComponent<ParticleSystem>();
        return effect;
    }

    static AISpellLauncher Launcher(Actor a, PooledType type, Transform origin)
    {
        var launcher = a.body.AddComponent<AISpellLauncher>();
        launcher.type = type;
        launcher.origin = origin.gameObject;
        launcher.animator = a.animator;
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
            Actor a = Body(root, 30f, PathSettings.PathSurface.FLAT, 3f);
            a.body.AddComponent<PathSpring>().target = a.path;
            var ai = a.body.AddComponent<BonesAI>();
            Animator animator = Model(a);
            var hand = Part("hand", animator.transform, new Vector3(0.4f, 1.3f, 0.4f)).transform;
            ai.animator = animator;
            ai.voxelMovement = a.movement;
            ai.vision = a.vision;
            ai.aiAudio = a.audio;
            ai.spellLauncher = Launcher(a, PooledType.FIREBALL, hand);
            ai.headLight = Light(a.eye);
            ai.skinMesh = animator.GetComponent<SkinnedMeshRenderer>();
            ai.deathEffect = Effect("death", a.body.transform);
            ai.torsoAim = Part("torso", animator.transform, new Vector3(0f, 1f, 0f)).AddComponent<SmoothLookAt>();
            // the attack loop's clip (1.2 s) throws at 0.6 s; the walk's steps
            var events = animator.gameObject.AddComponent<AIEvents>();
            events.aiAudio = a.audio;
            EngineHost.Wire(events.triggerProjectile, ai.spellLauncher, "TriggerProjectile");
            EngineHost.AddAnimationEvent(animator, "attack_loop", 0.6f, "TriggerProjectile", 1.2f);
            EngineHost.AddAnimationEvent(animator, "walking", 0.4f, "PlayFootstep", 0.8f);
            // the ragdoll's bones, kinematic until it dies
            Loot(a, LootBundle.EASY_ENEMY);
            root.AddComponent<AIRagdollManager>();
            var ribs = Part("ribs", animator.transform, new Vector3(0f, 1f, 0f));
            ribs.layer = a.body.layer;
            ribs.AddComponent<Rigidbody>().isKinematic = true;
            ribs.AddComponent<SphereCollider>().radius = 0.3f;
        });
    }

    internal static GameObject Part(string name, Transform parent, Vector3 local = default(Vector3), bool active = true)
    {
        return EnemyProjectiles.Part(name, parent, local, active);
    }
}
