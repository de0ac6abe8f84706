// The quests' prefabs, which QuestManager's seeder fields held: each seeder is a LandmarkSeeder that
// places its landmark object (the meditation spot, the demon portal, the summoning circle, a quest
// item, the tormented soul) at a landmark of the level's biome; and the landmarks' voxel models
// (missing art): plain placeholder towers of the size that the code's key points expect, each with a
// stair that a walking player climbs to them.
using System.Collections.Generic;
using UnityEngine;

public static class QuestPrefabs
{
    // The folder under which BossPrefabs registers the summoned bosses.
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

    // The stair 3 wide that winds up round a square tower of half width c, turning left on a landing at
    // each corner: its place along a turn at (x, z), from 0 at the south side's west end (heading east),
    // or -1 off it.
    public static int Stair(int x, int z, int c)
    {
        for (int side = 0; side < 4; side++)
        {
            if (z < -c && z >= -c - 3 && x >= -c && x <= c + 3) return side * (2 * c + 2) + Mathf.Min(x + c, 2 * c + 1);
            int t = x; x = z; z = -t;
        }
        return -1;
    }

    // A square tower of half width c up to top, and its stair from the ground: a step two voxels thick
    // and a voxel higher at each place along it, the one at place 0 topped at height first (and a turn,
    // 8c + 8, higher), the last one beside the tower's top.
    static bool Tower(int x, int y, int z, int c, int top, int first = 0)
    {
        int s = Stair(x, z, c), turn = 8 * c + 8;
        return y <= top && (Mathf.Max(Mathf.Abs(x), Mathf.Abs(z)) <= c || s >= 0 && y < top && ((y + 1 - first - s) % turn + turn) % turn < 2);
    }

    // Each model is a tower whose top is just below its first key point, where the quest object stands,
    // with a stair up to it that a walking player climbs a voxel a step.
    public static void RegisterLandmarkModels()
    {
        // a tree (a tower with leaves on top) whose top is below the key point (0, 40, 6) of the peaks' trees,
        // a tower under the summoning circle at (26, 21, -20), which stamps its platform two below it, and one
        // under the boss's key point, where the boss stands (-21, 20, -20 in the peaks, -21, 28, -20 in the waste)
        int level = SaveLoad.instance == null ? 0 : SaveLoad.instance.GetInt("current_level_biome"), perch = level == (int)BiomeEnum.FLORID_PEAKS ? 19 : 27;
        TextAsset tree = Model(33, 0, 39, (x, y, z) => Tower(x, y, z, 6, 39) ? (y < 36 ? Vox.mat.WOOD : Vox.mat.LEAVES)
            : Tower(x - 26, y, z + 20, 4, 18) || Tower(x + 21, y, z + 20, 4, perch) ? Vox.mat.WOOD : Vox.mat.AIR);
        foreach (string biome in new[] { "florid_peaks", "golden_waste", "mottled_swamp", "sinking_cliffs" })
            EngineHost.RegisterAsset("voxels/" + biome + "/spirit_trees/spirit_tree", tree);
        // The demon portal's platform. In the slag it holds the summoning circle at (0, 25, 0). Elsewhere
        // DemonPortal builds its spiral round that point (n = 25 + 60 s platforms, s the biome over 8, 2 up a
        // step from 2 below it, each give or take 2 + 6 s, the last at angle 15 - 15 / n) and moves onto the
        // last: a thin tower in the middle, clear of the spiral, rises to 2 above the highest the last comes,
        // and a bridge 3 wide from its top reaches out along that angle over it.
        float spread = level / 8f, angle = 15f - 15f / (25 + (int)(spread * 60)), sin = Mathf.Sin(angle), cos = Mathf.Cos(angle);
        int high = 2 * (25 + (int)(spread * 60)) + (int)(6f * spread) + 24;
        EngineHost.RegisterAsset("voxels/temples/demon_portal_platform", level == (int)BiomeEnum.MOTTLED_SLAG
            ? Model(7, 0, 24, (x, y, z) => Tower(x, y, z, 4, 24) ? Vox.mat.DARK_GRANITE : Vox.mat.AIR)
            : Model(40, 0, high, (x, y, z) => Tower(x, y, z, 1, high, high - 14) || y == high && x * sin + z * cos >= 0f
                && x * sin + z * cos <= 40f && Mathf.Abs(x * cos - z * sin) <= 1.5f ? Vox.mat.DARK_GRANITE : Vox.mat.AIR));
        EngineHost.RegisterAsset("voxels/temples/silken_web_castle", Model(7, 0, 26, (x, y, z) => Tower(x, y, z, 4, 26) ? Vox.mat.BRICK : Vox.mat.AIR));
        EngineHost.RegisterAsset("voxels/temples/horik_sarcophagus", Model(7, 0, 24, (x, y, z) => Tower(x, y, z, 4, 24) ? Vox.mat.SANDSTONE : Vox.mat.AIR));
        EngineHost.RegisterAsset("voxels/temples/pazuzu_tree_house_temple", Model(7, 0, 91, (x, y, z) => Tower(x, y, z, 4, 91) ? Vox.mat.WOOD : Vox.mat.AIR));
        // stamped 200 above the ground: a hollow stump, its stair from 30 below that, and on top a rim wide
        // enough for the circle at (-19, 17, -1) round an open pit whose floor holds the key point (0, 3, 0),
        // where the Prime Torment rises with its eyes in the open; the stump is 25 each side of its middle, so
        // that its stair (26 to 28) passes outside the summoned boss's shield (its walls 24 out, its roof at 200)
        EngineHost.RegisterAsset("voxels/gasping_burrows/prime_torment_castle", Model(28, -230, 16, (x, y, z) =>
            Tower(x, y, z, 25, 16) && (Mathf.Max(Mathf.Abs(x), Mathf.Abs(z)) > 24 || y >= 0 && (Mathf.Max(Mathf.Abs(x), Mathf.Abs(z)) > 15 || y < 3))
                ? Vox.mat.DARK_WOOD : Vox.mat.AIR));
        // stamped 120 above the water line: a tower up to it round the bile's chamber at (0, -102, 0), whose
        // tunnel east comes out where the stair passes
        EngineHost.RegisterAsset("voxels/mottled_slag/spirit_trees/mottled_slag_spirit_tree_02", Model(7, -120, 10,
            (x, y, z) => Tower(x, y, z, 4, 10, 3) && !(y >= -102 && y <= -100 && Mathf.Abs(x) <= 2 && Mathf.Abs(z) <= 2
                || y >= -102 && y <= -101 && x >= 0 && x <= 4 && Mathf.Abs(z) <= 1) ? Vox.mat.SLAG : Vox.mat.AIR));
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
            portal.wildSkullPrefab = Resources.Load<GameObject>("actors/wild_skull"); // BossPrefabs registers it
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
    // (their `doomWall`), which BossPrefabs builds under the boss's prefab. Its rows burn the player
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
