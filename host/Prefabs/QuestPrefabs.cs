// The quests' prefabs, which QuestManager's seeder fields held: each seeder is a LandmarkSeeder that
// places its landmark object (the meditation spot, the demon portal, the summoning circle, a quest
// item, the tormented soul) at a landmark of the level's biome; and the landmarks' voxel models
// (missing art): plain placeholder shapes of the size that the code's key points expect.
using System.Collections.Generic;
using UnityEngine;

public static class QuestPrefabs
{
    // Where the bosses' issue registers the summoned prefabs; until then the path gives a blank one.
    public const string BossPath = "actors/bosses/";

    // A voxel model (8-byte records: sign and size of x, y and z, material, alpha) of the voxels in the
    // box of half width r from y0 to y1 (inclusive) to which shape gives a material.
    public static TextAsset Model(int r, int y0, int y1, System.Func<int, int, int, Vox.mat> shape)
    {
        var bytes = new List<byte>();
        for (int x = -r; x <= r; x++)
            for (int y = y0; y <= y1; y++)
                for (int z = -r; z <= r; z++)
                {
                    Vox.mat m = shape(x, y, z);
                    if (m == Vox.mat.AIR) continue;
                    bytes.AddRange(new byte[] { (byte)(x < 0 ? 1 : 0), (byte)Mathf.Abs(x), (byte)(y < 0 ? 1 : 0), (byte)Mathf.Abs(y),
                        (byte)(z < 0 ? 1 : 0), (byte)Mathf.Abs(z), (byte)m, 255 });
                }
        return new TextAsset(bytes.ToArray());
    }

    static TextAsset Disc(int r, Vox.mat m) { return Model(r, 0, 0, (x, y, z) => x * x + z * z <= r * r ? m : Vox.mat.AIR); }

    // Each model tops out just below its first key point, where the quest object stands.
    public static void RegisterLandmarkModels()
    {
        // a trunk and a canopy whose top is below the key point (0, 40, 6) of the peaks' trees
        TextAsset tree = Model(6, 0, 39, (x, y, z) => y < 36 ? (Mathf.Abs(x) <= 1 && Mathf.Abs(z) <= 1 ? Vox.mat.WOOD : Vox.mat.AIR)
            : (x * x + z * z <= 36 ? Vox.mat.LEAVES : Vox.mat.AIR));
        foreach (string biome in new[] { "florid_peaks", "golden_waste", "mottled_swamp", "sinking_cliffs" })
        {
            string path = "voxels/" + biome + "/spirit_trees/spirit_tree";
            if (Resources.Load<TextAsset>(path).bytes.Length == 0) EngineHost.RegisterAsset(path, tree);
        }
        EngineHost.RegisterAsset("voxels/temples/demon_portal_platform", Model(4, 0, 24, (x, y, z) => Vox.mat.DARK_GRANITE));
        EngineHost.RegisterAsset("voxels/temples/silken_web_castle", Model(4, 0, 26, (x, y, z) => Vox.mat.BRICK));
        EngineHost.RegisterAsset("voxels/temples/horik_sarcophagus", Model(4, 0, 24, (x, y, z) => Vox.mat.SANDSTONE));
        EngineHost.RegisterAsset("voxels/temples/pazuzu_tree_house_temple", Model(4, 0, 91, (x, y, z) => Vox.mat.WOOD));
        // stamped 200 above the ground: a stump down to it, its top wide enough for the circle at (-19, 17, -1),
        // and under the top a hall (a hole in its roof) whose floor holds the key point (0, 3, 0)
        EngineHost.RegisterAsset("voxels/gasping_burrows/prime_torment_castle", Model(20, -200, 16, (x, y, z) =>
            x * x + z * z > (y < 0 ? 36 : 400) || (y >= 3 && x * x + z * z <= (y <= 12 ? 225 : 4)) ? Vox.mat.AIR : Vox.mat.DARK_WOOD));
        // stamped 120 above the water line: a hill up to it with the bile's chamber at (0, -102, 0) and a
        // tunnel out to +x, its top wide enough for the key points at 11 above
        EngineHost.RegisterAsset("voxels/mottled_slag/spirit_trees/mottled_slag_spirit_tree_02", Model(8, -120, 10,
            (x, y, z) => x * x + z * z > 64 || (y >= -102 && y <= -100 && ((Mathf.Abs(x) <= 2 && Mathf.Abs(z) <= 2) || (x >= 0 && Mathf.Abs(z) <= 1 && y <= -101)))
                ? Vox.mat.AIR : Vox.mat.SLAG));
    }

    static Transform Child(string name, GameObject parent)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent.transform, false);
        return t;
    }

    // Glow and particles that fade out on TurnOff and back on TurnOn.
    static GameObject Effects(GameObject parent, string name = "Effects")
    {
        var effects = Child(name, parent).gameObject;
        var particles = Child("Particles", effects).gameObject;
        particles.AddComponent<ParticleSystem>();
        particles.AddComponent<FadeOffParticles>();
        var light = Child("Light", effects).gameObject;
        light.AddComponent<Light>();
        light.AddComponent<FadeLightOnOff>();
        return effects;
    }

    // Use (`E`) fires the method once.
    static InteractableItem Interactable(GameObject g, string message, Object target, string method)
    {
        var item = g.AddComponent<InteractableItem>();
        item.popUpMessage = message;
        item.fireOnce = true;
        EngineHost.Wire(item.useEvent, target, method);
        return item;
    }

    public static GameObject Seeder(string name, GameObject place, VoxelLandmark landmark, int keyPoint = -1)
    {
        return EngineHost.Prefab(name, g =>
        {
            var seeder = g.AddComponent<LandmarkSeeder>();
            seeder.objectToPlace = place;
            seeder.landmark = landmark;
            seeder.offsetWithKeyPoint = keyPoint >= 0;
            seeder.keyPointIndex = Mathf.Max(0, keyPoint);
        });
    }

    public static GameObject Meditation()
    {
        return EngineHost.Prefab("meditation", g =>
        {
            var meditate = g.AddComponent<Meditate>();
            meditate.earthEffects = Effects(g, "EarthEffects");
            meditate.meditateClip = EngineHost.Clip("sounds/quests/meditate", 4f); // art
            Interactable(g, "Meditate in Vita's energy", meditate, "MeditateInVitasEnergy");
        });
    }

    public static GameObject DemonPortal()
    {
        return EngineHost.Prefab("demon_portal", g =>
        {
            var portal = g.AddComponent<DemonPortal>();
            portal.largePlatformAsset = Disc(4, Vox.mat.DARK_GRANITE);
            portal.medPlatformAsset = Disc(3, Vox.mat.DARK_GRANITE);
            portal.smallPlatformAsset = Disc(2, Vox.mat.DARK_GRANITE);
            portal.rings = Child("Rings", g).gameObject;
            portal.wildSkullPrefab = Resources.Load<GameObject>("actors/wild_skull"); // the bosses' issue
            portal.closedClip = EngineHost.Clip("sounds/quests/portal_closed", 3f); // art
            portal.ambientLoop = EngineHost.Clip("sounds/quests/portal_loop", 6f); // art
            Effects(g);
            Interactable(g, "Close the Demon Portal", portal, "CloseDemonPortal");
        });
    }

    public static GameObject SummonCircle()
    {
        return EngineHost.Prefab("summon_circle", g =>
        {
            var circle = g.AddComponent<SummonCircle>();
            circle.darkTickNest = Resources.Load<GameObject>(BossPath + "dark_tick_nest");
            circle.silkenMother = Resources.Load<GameObject>(BossPath + "silken_mother");
            circle.horik = Resources.Load<GameObject>(BossPath + "horik");
            circle.bloat = Resources.Load<GameObject>(BossPath + "bloat");
            circle.primeTorment = Resources.Load<GameObject>(BossPath + "prime_torment");
            circle.summonEffects = Effects(g);
            circle.platformVoxelAsset = Disc(4, Vox.mat.DARK_GRANITE);
            // switched on while the player stands in the circle, once it has been found
            Interactable(g, "", circle, "SummonBoss").enabled = false;
            var detector = g.AddComponent<LayerDetector>();
            detector.layersToDetect = LayerMask.GetMask("Player");
            EngineHost.Wire(detector.detectedEvent, circle, "PlayerDetectedNearCircle");
        });
    }

    public static GameObject QuestItem(QuestCollectable.QuestCollectables type, Collectables item, string label)
    {
        return EngineHost.Prefab(type.ToString().ToLower(), g =>
        {
            var quest = g.AddComponent<QuestCollectable>();
            quest.collectableType = type;
            if (type == QuestCollectable.QuestCollectables.SILKEN_WEB)
                quest.wardenPrefab = Resources.Load<GameObject>("terrain_prefabs/actors/warden_seed");
            var collectable = g.AddComponent<CollectableItem>();
            collectable.type = item;
            collectable.collectedClip = EngineHost.Clip("sounds/quests/item_collected", 1f); // art
            Interactable(g, "Take " + label, quest, "CollectItem");
        });
    }

    // The wall of spinning rows that Horik and the Prime Torment bring down from the arena shield's top
    // (their `doomWall`): built under the boss's prefab by the bosses' issue. Its rows burn the player
    // they touch.
    public static DoomWall DoomWall(Transform boss)
    {
        var g = Child("DoomWall", boss.gameObject).gameObject;
        var wall = g.AddComponent<DoomWall>();
        wall.wallTransform = Child("Wall", g);
        wall.loopSourceObj = Child("LoopSource", g).gameObject;
        wall.wallLoop = EngineHost.Clip("sounds/quests/doom_wall_loop", 6f); // art
        wall.rowPrefab = EngineHost.Prefab("doom_wall_row", row =>
        {
            row.SetActive(false);
            row.AddComponent<BoxCollider>().isTrigger = true;
            row.AddComponent<KillOnTouch>();
        });
        return wall;
    }

    public static GameObject TormentedSoul()
    {
        return EngineHost.Prefab("tormented_soul", g =>
        {
            var soul = g.AddComponent<TormentedSoul>();
            soul.release = EngineHost.Clip("sounds/quests/soul_release", 4f); // art
            soul.loop = EngineHost.Clip("sounds/quests/soul_loop", 6f); // art
            Effects(g);
            Interactable(g, "Release The Tormented Souls", soul, "ReleaseTormentedSoul");
        });
    }
}
