// The player prefab ("player/player", which LevelStartingOnShip instantiates on the ship), as the
// engine's prefab file held it: a root that the ship's code switches off and on, holding the body
// (Rigidbody, capsule, vitals, inventory, movement), the first-person camera rig, the wand with its
// nine spell slots (their parts in SpellPrefabs.cs), and the smooth floor that follows the body (it
// leaves the root on Start).
using UnityEngine;

public static class PlayerPrefab
{
    public const string Path = "player/player";

    // The spell slots in the order of SpellType.Spell, and the wand each is cast with.
    static readonly string[] spellNames = { "SparkShot", "Zap", "Bolt", "Seekers", "Swarm", "BlockShot", "Scorch", "Inferno", "FlameBurst" };
    static readonly Wand[] spellWands = { Wand.ENERGY, Wand.ENERGY, Wand.ENERGY, Wand.EARTH, Wand.EARTH, Wand.EARTH, Wand.FIRE, Wand.FIRE, Wand.FIRE };

    public static GameObject Build()
    {
        return EngineHost.Prefab("player", root =>
        {
            // The body; its centre stands one unit above the spawn point, so the capsule's feet are on it.
            var body = Part("!!!FPS Player", root.transform, new Vector3(0f, 1f, 0f));
            body.layer = LayerMask.NameToLayer("Player");
            body.tag = "Player";
            var rigidbody = body.AddComponent<Rigidbody>();
            var capsule = body.AddComponent<CapsuleCollider>();
            capsule.height = 2f;
            // Frictionless: the grip is the floor's, which the movement sets (none while moving).
            capsule.material = new PhysicMaterial { name = "Player", staticFriction = 0f };
            var damageable = body.AddComponent<Damageable>();
            damageable.maxHitPoints = damageable.hitPoints = 100f;
            damageable.autoTakeDamage = false;
            damageable.tellVisionWhenHit = false;
            body.AddComponent<PlayerInventory>();
            var target = body.AddComponent<AITarget>();
            target.targetType = AITargetsEnum.PLAYER;
            target.targetActive = true;
            target.damageable = damageable;
            target.rootTransform = root.transform;
            body.AddComponent<TerrainCollisionGenerator>();
            var player = body.AddComponent<FPSPlayer>();
            var movement = body.AddComponent<FPSMovement>();
            var whiskers = Part("Whiskers", body.transform, Vector3.zero).AddComponent<PlayerWhiskers>();
            whiskers.playerBody = rigidbody;
            whiskers.clipMask = LayerMask.GetMask("Ship", "Debris");

            // The camera rig: the mouse look turns it, FPSPlayerCamera eases it after the body's head.
            var camera = Part("!!!FPS Camera", root.transform, new Vector3(0f, 1.65f, 0f));
            var look = camera.AddComponent<SmoothMouseLook>();
            var playerCam = camera.AddComponent<FPSPlayerCamera>();
            playerCam.fpsMovement = movement;
            playerCam.camTranslation = camera.transform;
            playerCam.target = body.transform;
            var zoom = camera.AddComponent<PlayerZoom>();
            zoom.player = player;
            zoom.smoothMouse = look;
            zoom.zoomInClip = EngineHost.Clip("sounds/player/zoom_in", 0.3f); // art
            zoom.zoomOutClip = EngineHost.Clip("sounds/player/zoom_out", 0.3f); // art

            // The wand, which follows the camera, with one set of effects a wand and a slot a spell.
            var weapons = Part("!!!FPS Weapons", root.transform, camera.transform.localPosition);
            weapons.AddComponent<FPSWandMotion>().cameraTransform = camera.transform;
            var wand = weapons.AddComponent<WandManager>();
            wand.player = player;
            var model = Part("Wand", weapons.transform, new Vector3(0.3f, -0.3f, 0.5f));
            wand.wandAnimator = model.AddComponent<Animator>();
            wand.wandRayCastOrigin = Part("RayCastOrigin", model.transform, Vector3.zero).transform;
            wand.wandMask = LayerMask.GetMask("NPCs", "Ship", "Debris");
            wand.wandReadyClip = EngineHost.Clip("sounds/player/wand_ready", 0.5f); // art
            wand.switchWandClip = EngineHost.Clip("sounds/player/switch_wand", 0.4f); // art
            var barrel = Part("Barrel", model.transform, new Vector3(0f, 0f, 0.6f));
            wand.wandEffects = new WandEffects[3];
            foreach (Wand w in new[] { Wand.EARTH, Wand.FIRE, Wand.ENERGY })
            {
                string name = w.ToString().ToLowerInvariant();
                var mesh = Part(name + "_wand", model.transform, Vector3.zero);
                mesh.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/" + name + "_staff"); // art
                var effects = Part(name + "_effects", model.transform, Vector3.zero);
                effects.AddComponent<ParticleSystem>(); // the glow of a ready wand, which TurnOn and TurnOff fade
                effects.AddComponent<FadeOffParticles>();
                wand.wandEffects[(int)w] = new WandEffects
                {
                    wandType = w,
                    effectsRoot = effects,
                    flare = Part("Flare", effects.transform, Vector3.zero),
                    gemMaterial = Resources.Load<Material>("materials/" + name + "_gem"), // art
                    staffMaterial = mesh.GetComponent<MeshRenderer>().sharedMaterial,
                    mesh = mesh,
                    light = Part("Light", effects.transform, Vector3.zero).AddComponent<Light>(),
                };
            }
            wand.spells = new GameObject[spellNames.Length];
            for (int i = 0; i < spellNames.Length; i++)
            {
                var slot = Part(spellNames[i], weapons.transform, Vector3.zero);
                var spell = slot.AddComponent<BaseSpell>();
                spell.player = player;
                spell.wandType = spellWands[i];
                spell.wandAnimator = wand.wandAnimator;
                spell.barrelOrigin = barrel;
                SpellPrefabs.Slot(i, spell, body, camera.transform, model.transform);
                wand.spells[i] = slot;
            }
            zoom.wandManager = wand;

            player.wandManager = wand;
            player.fpsCamTransform = camera.transform;
            player.mouseLook = look;
            player.playerCam = playerCam;
            movement.smoothMouseLook = look;

            // The floor of marching cubes round the body's voxels, with its own material whose friction
            // the movement sets.
            var floor = Part("SmoothCollision", root.transform, Vector3.zero);
            floor.layer = LayerMask.NameToLayer("PlayerFloor");
            floor.AddComponent<MeshCollider>().material = new PhysicMaterial { name = "PlayerFloor" };
            var generator = floor.AddComponent<SmoothCollisionGenerator>();
            generator.originTransform = body.transform;
            movement.collisionGenerator = generator;
        });
    }

    static GameObject Part(string name, Transform parent, Vector3 local)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = local;
        return g;
    }
}
