// The pickups, as the engine's prefab files held them: the terrain's food (a CollectableItem that is
// eaten on "Use" and stored on "Collect"), the pooled loot that SprayLoot and TreasureChest hand out
// (`loot/*`, picked up by walking into it), the treasure chest, the buildings' placeholder model, and the
// three seeds that TerrainBlocksOfInterest puts on the treasure, trap and enemy marker blocks.
using UnityEngine;

public static class ItemPrefabs
{
    // The terrain's food seeds, the item each holds and the name it shows (the inventory's label).
    static readonly (string name, Collectables type, string label)[] food = {
        ("scorched_peppers", Collectables.SCORCHED_PEPPER, "Scorched Peppers"), ("ripe_cob", Collectables.RIPE_COB, "Ripe Cob"),
        ("juicy_root", Collectables.JUICY_ROOT, "Juicy Root"), ("squash", Collectables.SQUASH, "Squash"),
        ("puffed_beans", Collectables.PUFFED_BEANS, "Puffed Beans"), ("lucent_cherry", Collectables.LUCENT_CHERRY, "Lucent Cherry"),
        ("wild_bulb", Collectables.WILD_BULB, "Wild Bulb"), ("rye", Collectables.RYE, "Rye Grass"),
        ("peppy_acorn", Collectables.PEPPY_ACORN, "Peppy Acorn"), ("blood_cap", Collectables.BLOODCAP, "Bloodcap"),
        ("briny_moss", Collectables.BRINY_MOSS, "Briny Moss"), ("gurgleweed", Collectables.GURGLEWEED, "Gurgleweed") };

    // The pooled loot: its pool, the resource path ObjectPool loads and the item it gives.
    static readonly (PooledType pool, string path, Collectables type)[] loot = {
        (PooledType.RUBY_GEMSTONE, "ruby_gemstone", Collectables.RUBY), (PooledType.EMERALD_GEMSTONE, "emerald_gemstone", Collectables.EMERALD),
        (PooledType.DIAMOND_GEMSTONE, "diamond_gemstone", Collectables.DIAMOND), (PooledType.RUBY_SHARD, "ruby_shard", Collectables.RUBY_SHARD),
        (PooledType.EMERALD_SHARD, "emerald_shard", Collectables.EMERALD_SHARD), (PooledType.DIAMOND_SHARD, "diamond_shard", Collectables.DIAMOND_SHARD),
        (PooledType.SPIRIT_DUST, "spirit_dust", Collectables.SPIRIT_DUST), (PooledType.HEAL_DROP, "health_pickup", Collectables.HEAL_SELF),
        (PooledType.VITAL_TWIG, "vital_twig", Collectables.VITAL_TWIG), (PooledType.CHARRED_SWITCH, "charred_switch", Collectables.CHARRED_SWITCH),
        (PooledType.AMULET_PROTECTION, "amulet_protection", Collectables.AMULET_PROTECTION), (PooledType.AMULET_SPEED, "amulet_speed", Collectables.AMULET_SPEED),
        (PooledType.AMULET_BRAVERY, "amulet_bravery", Collectables.AMULET_BRAVERY), (PooledType.AMULET_RESISTANCE, "amulet_resistance", Collectables.AMULET_RESISTANCE),
        (PooledType.AMULET_STRENGTH, "amulet_strength", Collectables.AMULET_STRENGTH), (PooledType.ANCIENT_SCROLL, "ancient_scroll", Collectables.ANCIENT_SCROLL),
        (PooledType.TERRAIN_LOOT, "terrain_loot", Collectables.BITUMEN) };

    public static void Register()
    {
        foreach (var f in food)
            EngineHost.RegisterAsset("terrain_prefabs/static/" + f.name + "_prefab", EngineHost.Prefab(f.name + "_prefab", p =>
            {
                p.AddComponent<ScatteredPrefab>();
                var item = Pickup(p, f.type, InteractionType.COLLECT_OR_USE);
                item.collectedClip = EngineHost.Clip("sounds/items/collect_herb", 0.3f); // art
                p.GetComponent<InteractableItem>().popUpMessage = f.label;
            }));

        foreach (var l in loot)
            EngineHost.RegisterAsset("loot/" + l.path, EngineHost.Prefab(l.path, p =>
            {
                // built inactive, so the copies the pool makes wake only when handed out
                p.SetActive(false);
                p.AddComponent<SphereCollider>().radius = 0.2f;
                p.AddComponent<Rigidbody>();
                p.AddComponent<TerrainCollisionGenerator>().radius = 1;
                p.AddComponent<SimpleBuoyancy>(); // floats as a sphere of the collider's radius
                // its model bobs and turns, dimmed by the terrain's light where it lies
                var model = new GameObject("Model");
                model.transform.SetParent(p.transform, false);
                model.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("materials/" + l.path); // art
                var anim = model.AddComponent<ProceduralAnim>();
                anim.speed = 90f;
                anim.magnitude = 0.1f;
                anim.frequency = 2f;
                model.AddComponent<UseTerrainLighting>();
                var item = Pickup(p, l.type, InteractionType.COLLECT);
                item.isPooled = true;
                item.poolType = l.pool;
                item.doTimeOut = true;
                item.collectedClip = EngineHost.Clip("sounds/items/collect_loot", 0.3f); // art
                var interact = p.GetComponent<InteractableItem>();
                interact.autoInteract = true;
                interact.interactDistance = 2.5f;
            }));

        var chest = EngineHost.Prefab("treasure_chest", p =>
        {
            p.SetActive(false);
            var lid = new GameObject("chest");
            lid.transform.SetParent(p.transform, false);
            lid.AddComponent<BoxCollider>();
            var box = lid.AddComponent<TreasureChest>();
            box.animator = lid.AddComponent<Animator>();
            box.openClip = EngineHost.Clip("sounds/items/chest_open", 1f); // art
            box.loot = lid.AddComponent<SprayLoot>();
            box.loot.bundle = LootBundle.CUSTOM;
            box.deathEffect = new GameObject("DeathEffect");
            box.deathEffect.transform.SetParent(lid.transform, false);
            box.deathEffect.SetActive(false);
            var interact = lid.AddComponent<InteractableItem>();
            interact.popUpMessage = "Treasure Chest";
            interact.fireOnce = true;
            EngineHost.Wire(interact.useEvent, box, "OpenChest");
        });
        EngineHost.RegisterAsset("loot/treasure_chest", chest);

        // The buildings that the scatter sets stamp on the ground (missing art): a plain brick hut, its
        // doorway to -z, whose floor holds the marker voxels that TerrainBlocksOfInterest turns into the seeds.
        TextAsset building = QuestPrefabs.Model(3, 0, 4, (x, y, z) => y == 1 && x == 0 && z == 2 ? Vox.mat.TREASURE
            : y == 1 && x == -2 && z == -1 ? Vox.mat.TRAP : y == 1 && x == 2 && z == -1 ? Vox.mat.ENEMY
            : y == 4 ? Vox.mat.ROOF_TILE : y == 0 || ((Mathf.Abs(x) == 3 || Mathf.Abs(z) == 3) && (z != -3 || Mathf.Abs(x) > 1)) ? Vox.mat.BRICK : Vox.mat.AIR);
        foreach (string biome in new[] { "florid_peaks", "golden_waste", "mottled_slag", "sinking_cliffs", "gasping_burrows" })
            EngineHost.RegisterAsset("voxels/buildings/" + biome + "/building", building);

        // The terrain's own loot, Bitumen, lies on the treasure places that hold no chest, five to a lump,
        // till it is taken.
        GameObject bitumen = Resources.Load<GameObject>("loot/terrain_loot");
        bitumen.GetComponent<CollectableItem>().number = 5;
        bitumen.GetComponent<CollectableItem>().doTimeOut = false;
        Seed("random_treasure_seed", chest, bitumen);
        Seed("random_trap_seed", Terrain("actors/dark_spikes_seeder"), Terrain("actors/dark_rose_bush_prefab"));
        Seed("random_enemy_seed", Terrain("actors/bones_seed"), Terrain("actors/hell_knight_seed"), Terrain("actors/warden_seed"),
            Terrain("actors/vile_shaman_seed"), Terrain("actors/root_boil_seed"), Terrain("actors/waspet_seed"));
    }

    static GameObject Terrain(string path) { return Resources.Load<GameObject>("terrain_prefabs/" + path); }

    static void Seed(string name, params GameObject[] prefabs)
    {
        EngineHost.RegisterAsset("terrain_prefabs/actors/" + name, EngineHost.Prefab(name, p => p.AddComponent<SpawnRandomPrefab>().prefabs = prefabs));
    }

    // A CollectableItem with the InteractableItem whose events fire it.
    static CollectableItem Pickup(GameObject p, Collectables type, InteractionType interaction)
    {
        var item = p.AddComponent<CollectableItem>();
        item.type = type;
        item.spawnClip = EngineHost.Clip("sounds/items/spawn", 0.3f); // art
        var interact = p.AddComponent<InteractableItem>();
        interact.interactionType = interaction;
        EngineHost.Wire(interact.useEvent, item, "ConsumeItem");
        EngineHost.Wire(interact.collectEvent, item, "CollectItem");
        return item;
    }
}
