using System.IO;
using System.Linq;
using radium;
using UnityEngine;
using Xunit;

/// The item jobs in the level scene, driven by typed keys, on a world of one chunk whose ground the
/// test flattens at height 20: food, the chest and its loot, the crafting screen's tabs and the map; and the
/// chests that the terrain puts in its buildings, on a bigger world.
public class ItemTests : GameTest
{
    TerrainManager terrain;
    FPSPlayer player;

    static string Screen() { return string.Join("\n", EngineHost.Describe().Concat(Scenes.Describe())); }

    PlayerInventory Inventory { get { return player.inventory; } }

    /// A new game's save (set up further by the test), the level loaded, the ground flat and bare, and the
    /// player put in at (8, 21, 8) facing north, as LevelStartingOnShip puts it on the deck.
    void Level(System.Action<SaveLoad> save = null)
    {
        Vector3 ship;
        terrain = LoadOneChunkLevel(save, out ship);
        var start = Find<LevelStartingOnShip>();
        Type("wait 0.1");
        VoxelContainer voxels = terrain.data.allChunks[new IntVec3(0, 0, 0)].voxels;
        for (int x = 0; x < 32; x++)
            for (int z = 0; z < 32; z++)
                for (int y = 1; y < 256; y++)
                    voxels.SetVoxel(new IntVec3(x, y, z), (byte)(y < 20 ? Vox.mat.GRASS : Vox.mat.AIR));
        // the top marked as the surface, for the collision boxes round the loot
        for (int x = 0; x < 32; x++)
            for (int z = 0; z < 32; z++) voxels.EditVoxel(new IntVec3(x, 19, z), (byte)Vox.mat.GRASS);

        // and bare: what the terrain seeded stood on the ground that is gone
        ClearSeeds();
        Object.Destroy(start);
        start.shipRoot.position = ship;
        var root = (GameObject)Object.Instantiate(start.playerPrefab, new Vector3(8f, 20f, 8f), Quaternion.identity);
        root.transform.parent = start.playersGroup;
        player = root.GetComponentInChildren<FPSPlayer>();
        start.camToggle.fpsCam = player.fpsCamTransform.gameObject;
        start.camToggle.target = ToggleTargetCam.TargetCameraEnum.FPS;
        ArgonMain.instance.forceStationary = false;
        ArgonMain.instance.loading = false;
        Type("wait 0.1");
        ArgonMain.instance.hudPanel.SetActive(true);
        Type("wait 0.4");
    }

    // A copy of a registered prefab put down as its spawner puts it: at a place, under /PREFABS.
    static GameObject Put(string path, Vector3 at)
    {
        var obj = (GameObject)Object.Instantiate(Resources.Load<GameObject>(path), at, Quaternion.identity);
        obj.transform.parent = GameObject.Find("/PREFABS").transform;
        obj.SetActive(true);
        return obj;
    }

    [Fact]
    public void FoodUnderTheViewIsEatenWithUseOrStoredWithCollectAndAFullStoreRefusesIt()
    {
        Level();
        // a cob ahead on the ground, a little below the eyes: in view
        var cob = Put("terrain_prefabs/static/ripe_cob_prefab", new Vector3(8.5f, 20f, 10.5f));
        Type("mouse 0 -60", "wait 0.3");
        Assert.Contains("\"Ripe Cob\nUse: E / None\nCollect: R / None\"", Screen());
        // E eats it: it flies to the view, fills the stomach and goes
        Type("key E", "wait 0.5");
        Assert.Equal(Collectables.RIPE_COB, player.stomach.item.type);
        Assert.Equal(0, Inventory.GetResourceAmount(Collectables.RIPE_COB));
        Assert.False(cob);

        // R stores the next one, and the notification names it
        Put("terrain_prefabs/static/ripe_cob_prefab", new Vector3(8.5f, 20f, 10.5f));
        Type("wait 0.2", "key R", "wait 0.5");
        Assert.Equal(1, Inventory.GetResourceAmount(Collectables.RIPE_COB));
        Assert.Contains("\"+1 Ripe Cob\"", Screen());

        // with the store full, collecting is refused and the cob stays, ready again
        Inventory.SetResourceAmount(Collectables.RIPE_COB, Inventory.GetResourceMax(Collectables.RIPE_COB));
        cob = Put("terrain_prefabs/static/ripe_cob_prefab", new Vector3(8.5f, 20f, 10.5f));
        Type("wait 0.2", "key R", "wait 0.5");
        Assert.Contains("\"I can't carry anymore Ripe Cobs\"", Screen());
        Assert.True(cob && cob.transform.position == new Vector3(8.5f, 20f, 10.5f));
        Assert.Contains("Collect: R", Screen());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void AChestOpensWithUseAndSpraysLootThatIsPickedUpByWalkingIntoIt()
    {
        Level(save => save.SetInt("VITAL_TWIG", 0));
        // a chest, as the treasure seed puts it on a marker block
        Put("loot/treasure_chest", new Vector3(8.5f, 20f, 12.5f));
        Type("mouse 0 -36", "wait 0.3");
        Assert.Contains("Treasure Chest\nUse: E", Screen());
        // a second press finds it open: one spray
        Type("key E", "key E", "key S 0.5", "wait 2.5");
        // (stepped back out of their reach) the twig comes first while the player has none; the rest
        // lie round the chest
        var loot = ObjectPool.instance.activeGrp.GetComponentsInChildren<CollectableItem>();
        Assert.Single(loot, l => l.type == Collectables.VITAL_TWIG);
        Assert.All(loot, l => Assert.InRange(l.transform.position.y, 19.9f, 21f));

        // walking to the twig (the view faces north: W is +z, D is +x) picks it up on the way
        var twig = loot.First(l => l.type == Collectables.VITAL_TWIG).transform;
        for (int i = 0; i < 100 && twig.gameObject.activeInHierarchy && twig.parent == ObjectPool.instance.activeGrp.transform; i++)
        {
            Vector3 d = twig.position - player.transform.position;
            Type(Mathf.Abs(d.x) > Mathf.Abs(d.z) ? (d.x > 0 ? "key D 0.1" : "key A 0.1") : (d.z > 0 ? "key W 0.1" : "key S 0.1"));
        }
        Type("wait 0.5");
        Assert.Equal(1, Inventory.GetResourceAmount(Collectables.VITAL_TWIG));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheTerrainsBuildingsHoldAChestOrALumpOfBitumenOnTheirFloors()
    {
        // the first level's biome on a world of 4 x 4 chunks: its 40 buildings get more than a hundred tries; and
        // the slag, whose 25 stand on the sand at the water line, on one of 20 x 20: each world has three places or more
        var save = new GameObject("SaveLoad").AddComponent<SaveLoad>();
        save.CreateNewGameData();
        var chests = new System.Collections.Generic.List<Transform>();
        var lumps = new System.Collections.Generic.List<Transform>();
        foreach (var (biome, chunks) in new[] { (BiomeEnum.FLORID_VALE, 4), (BiomeEnum.MOTTLED_SLAG, 20) })
        {
            Scenes.levelChunksAlong = chunks;
            save.SetInt("current_level_biome", (int)biome);
            save.SaveCurrentGame();
            EngineHost.LoadScene("level");
            Find<EnemyManager>().enabled = false; // no night's ghasts before the player is in
            terrain = TerrainManager.instance;
            // the markers' keeper goes once the terrain is done and every chunk's markers are used
            for (int i = 0; Find<TerrainBlocksOfInterest>() != null; i++)
            {
                Assert.True(i < 5000, "the markers were not used");
                EngineHost.Step(Program.FrameTime);
            }
            Type("wait 0.5");

            // each building's treasure marker, on its floor at (0, 1, 2), became the seed's chest or Bitumen (a lump
            // falls where another building's marker under it was taken out)
            var building = Resources.Load<TextAsset>("voxels/buildings/florid_peaks/building");
            var markers = terrain.data.allChunks.Values.SelectMany(c => c.voxelModelLocations)
                .Where(l => l.set.byteFiles.Contains(building)).Select(l => (l.pos.x, l.pos.z + 2)).ToList();
            var found = Object.FindObjectsOfType<TreasureChest>().Select(c => c.transform.parent).Concat(Object.FindObjectsOfType<CollectableItem>()
                .Where(c => c.type == Collectables.BITUMEN && c.gameObject.activeInHierarchy).Select(c => c.transform)).ToList();
            Assert.True(found.Count >= 3, biome + ": " + found.Count + " treasure places");
            Assert.All(found, t =>
            {
                Assert.Equal("PREFABS", t.parent.name);
                IntVec3 v = terrain.WorldSpaceToWorldVoxel(t.position);
                Assert.Contains((v.x, v.z), markers);
            });
            chests.AddRange(found.Where(t => t.GetComponentInChildren<TreasureChest>() != null));
            lumps.AddRange(found.Where(t => t.GetComponent<CollectableItem>() != null));
        }
        Assert.NotEmpty(chests);
        Assert.NotEmpty(lumps);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void LootThatCannotBeCarriedIsRefusedOnceEveryThreeSecondsAndGoesBackToThePoolWhenTaken()
    {
        Level(save => save.SetInt("SPIRIT_DUST", 999));
        System.Func<int> refusals = () => Screen().Split('\n').Count(l => l.Contains("\"I can't carry anymore Spirit Dusts\""));
        // dust handed out by the pool at the player's feet, as SprayLoot hands it out
        var dust = ObjectPool.instance.GetObjectFromPool(PooledType.SPIRIT_DUST, new Vector3(8.5f, 20.2f, 8.5f), true);
        Type("wait 1");
        Assert.Equal(1, refusals());
        Assert.True(dust.activeInHierarchy);
        Type("wait 2.5");
        Assert.Equal(2, refusals());

        // with room in the store it is taken within three seconds and returns to the pool
        Inventory.SetResourceAmount(Collectables.SPIRIT_DUST, 10);
        Type("wait 3.5");
        Assert.Equal(11, Inventory.GetResourceAmount(Collectables.SPIRIT_DUST));
        Assert.False(dust.activeSelf);
        Assert.Equal(ObjectPool.instance.inactiveGrp.transform, dust.transform.parent);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheCraftingScreenCraftsARecipeWithEnoughInputsAndShowsWhatIsShort()
    {
        Level(save => { save.SetInt("DIAMOND_SHARD", 25); save.SetInt("SPIRIT_DUST", 30); });
        Type("key Tab", "wait 0.5");
        Assert.Contains("crafting tab: Inventory", Screen());
        Assert.Contains("inventory: Diamond Shard 25, Diamond 1, Radiant Stalk 1, Mana Charge 200, Spirit Dust 30", Screen());
        Assert.Contains("ItemLabel \"Diamond Shard\"", Screen());

        // E on the shards goes to their recipes, E on the first asks, Return crafts: 20 shards and 20 dust make a diamond
        Type("key E", "wait 0.3");
        Assert.Contains("Warning \"x20 Diamond Shard + x20 Spirit Dust makes x1 Diamond\"", Screen());
        Type("key E", "wait 0.3");
        Assert.Contains("\"Craft x1 Diamond?\"", Screen());
        Type("key Return", "wait 0.5");
        Assert.Contains("inventory: Diamond Shard 5, Diamond 2, Radiant Stalk 1, Mana Charge 200, Spirit Dust 10", Screen());
        Assert.Contains("\"Crafted 1 Diamond\"", Screen());

        // again: five shards are short, so the recipe tells it and E does not ask
        Type("key E", "wait 0.3", "key E", "wait 0.3");
        Assert.Contains("Warning \"Not enough materials! \n\n5 / 20 Diamond Shard\n10 / 20 Spirit Dust\"", Screen());
        Assert.DoesNotContain("Craft x1 Diamond?", Screen());
        Assert.Equal(5, Inventory.GetResourceAmount(Collectables.DIAMOND_SHARD));

        // Escape goes back to the grid, Tab closes the screen
        Type("key Escape", "wait 0.5", "key Tab", "wait 0.3");
        Assert.False(ArgonMain.instance.craftingPanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void FoodInTheInventoryIsEatenAfterAskingUntilTheStomachIsFull()
    {
        Level(save => save.SetInt("RIPE_COB", 3));
        // the cob's cell is the fourth row's first
        Type("key Tab", "wait 0.3", "key DownArrow", "wait 0.3", "key DownArrow", "wait 0.3", "key DownArrow", "wait 0.3");
        Assert.Contains("ItemLabel \"Ripe Cob\"", Screen());
        Type("key E", "wait 0.3");
        Assert.Contains("Warning \"Eat Ripe Cob.\"", Screen());
        for (int left = 2; left >= 1; left--)
        {
            Type("key E", "wait 0.3");
            Assert.Contains("\"Use Ripe Cob?\"", Screen());
            Type("key Return", "wait 0.3");
            Assert.Equal(left, Inventory.GetResourceAmount(Collectables.RIPE_COB));
        }
        // stomach and backup taken: the third is refused without asking, and says why when chosen anew
        Type("key E", "wait 0.3");
        Assert.DoesNotContain("Use Ripe Cob?", Screen());
        Type("key Escape", "wait 0.3", "key E", "wait 0.3");
        Assert.Contains("Warning \"Cannot eat while stomach full.\"", Screen());
        Assert.Equal(1, Inventory.GetResourceAmount(Collectables.RIPE_COB));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheTabsShowTheCharacterAndTheSpellBookWhereAnImbuedGemRaisesASpell()
    {
        Level(save => { save.SetInt("IMBUED_DIAMOND", 1); save.SetInt("AMULET_SPEED", 1); });
        Type("key Tab", "wait 0.3", "key X", "wait 0.3", "key X", "wait 0.3");
        Assert.Contains("crafting tab: Character", Screen());
        Assert.Contains("ItemLabel \"Amulet of Protection\"", Screen());
        Type("key RightArrow", "wait 0.3");
        Assert.Contains("ItemLabel \"Amulet of Speed\"", Screen());
        Assert.Contains("character: Amulet of Speed, Hungry", Screen());

        // the spell book: Seekers want the Vital Twig, and Return on them is refused
        Type("key X", "wait 0.3", "key DownArrow", "wait 0.3");
        Assert.Contains("selected: Seekers", Screen());
        Assert.Contains("Instructions \"Spell requires Vital Twig wand.\"", Screen());
        Type("key Return", "wait 0.3");
        Assert.DoesNotContain("ConfirmSpell", Screen());

        // Spark Shot takes the imbued diamond, after asking, and rises to level 2 in the save
        Type("key UpArrow", "wait 0.3", "key Return", "wait 0.3");
        Assert.Contains("\"Assign an Imbued Diamond to Spark Shot Spell?\"", Screen());
        // Escape answers it (and, as on the other tabs but the recipes, closes the screen): opened again the
        // book shows its spells with Spark Shot selected, and Return asks again
        Type("key Escape", "wait 0.3", "key Tab", "wait 0.3");
        Assert.Contains("selected: SparkShot", Screen());
        Assert.DoesNotContain("ConfirmSpell", Screen());
        Type("key Return", "wait 0.3");
        Assert.Contains("\"Assign an Imbued Diamond to Spark Shot Spell?\"", Screen());
        Type("key Return", "wait 0.5");
        Assert.Contains("SpellName \"Spark Shot 2\"", Screen());
        Assert.Equal(2, SaveLoad.instance.GetInt("spark_shot_level"));
        Assert.Equal(0, Inventory.GetResourceAmount(Collectables.IMBUED_DIAMOND));
        Assert.Contains("\"I assigned my Imbued Diamond to Spark Shot!\"", Screen());
        Assert.Contains("Instructions \"Requires an Imbued Diamond.\"", Screen());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void MShowsTheMapWithTheExploredAreaAndThePlayersPlace()
    {
        Level();
        // the one-chunk world is 32 fog cells across, the map 512 units: the player at (8, 8) is 128 along
        Type("key M", "wait 0.3");
        Assert.Contains("crafting tab: Map", Screen());
        Assert.Contains("map: explored 21 of 1024 cells; player at (-128, 128) of 512, turned 90", Screen());

        // M closes it; ten units east, the map shows the player there and more explored
        Type("wait 0.5", "key M", "wait 0.3");
        Assert.False(ArgonMain.instance.craftingPanel.activeSelf);
        Type("key D 1.5", "wait 0.5", "key M", "wait 0.3");
        Assert.InRange(player.transform.position.x, 12f, 24f);
        string map = Screen().Split('\n').Single(l => l.StartsWith("map: "));
        int explored = int.Parse(map.Split(' ')[2]);
        Assert.InRange(explored, 22, 200);
        Vector3 at = player.transform.position / 32f * 512f;
        Assert.Contains("player at (" + (-at.z).ToString("0") + ", " + at.x.ToString("0") + ")", map);

        // at the world's far edge the fog clears its last cells
        player.fpsMovement.transform.position = new Vector3(32f, 20.5f, 0f);
        Type("wait 0.5");
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheHudShowsTheCompassAndThePainAndTheCraftingScreenTheDustCount()
    {
        Level();
        // the strip moves a 2048th of a turn a degree, from 120 at north
        Type("mouse 90 0", "wait 0.5");
        float heading = Camera.main.transform.eulerAngles.y;
        Assert.InRange(heading, 10f, 170f);
        Assert.Contains("HUD compass: heading " + Mathf.RoundToInt(heading) + ", strip at " + (heading / 360f * -2048f + 120f).ToString("0"), Screen());

        // over the crafting tabs, the dust count rises two a second (the first step at once) towards
        // what the inventory holds
        Type("key Tab", "wait 0.3");
        Assert.Contains("SpiritDust \"0\"", Screen());
        Inventory.GainResource(Collectables.SPIRIT_DUST, 5);
        Type("wait 0.75");
        Assert.Contains("SpiritDust \"2\"", Screen());
        Type("wait 2");
        Assert.Contains("SpiritDust \"5\"", Screen());
        Type("key Tab", "wait 0.3");

        // a hit shows the pain; below 25 health the low-health overlay is half up, below 10 whole
        DamageManager.instance.DamagePlayers(player.transform.position, new Damage(80f, DamageType.FIRE), 2f, false);
        Type("wait 0.1");
        Assert.Contains("; pain ", Screen());
        Assert.Contains("; low health 0.50", Screen());
        DamageManager.instance.DamagePlayers(player.transform.position, new Damage(12f, DamageType.FIRE), 2f, false);
        Type("wait 0.1");
        Assert.Contains("; low health 1.00", Screen());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheScrollOfTeleportationIsReadFromTheInventoryAndTakesThePlayerToTheShip()
    {
        Level(save => save.SetInt("ANCIENT_SCROLL", 1));
        // the scroll's cell is the last: up and left from the first wrap round to it
        Type("key Tab", "wait 0.3", "key UpArrow", "wait 0.3", "key LeftArrow", "wait 0.3");
        Assert.Contains("ItemLabel \"Scroll of Teleportation\"", Screen());
        Type("key E", "wait 0.3", "key E", "wait 0.3", "key Return", "wait 3");
        Assert.Equal(0, Inventory.GetResourceAmount(Collectables.ANCIENT_SCROLL));
        Assert.False(ArgonMain.instance.craftingPanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange((player.transform.position - Ship.instance.spawnPoint.transform.position).magnitude, 0f, 2f);
        // the screen opens again on the inventory, with it selected
        Type("key Tab", "wait 0.3");
        Assert.Contains("selected: Inventory\nselected row: 1 of 1\ncrafting tab: Inventory", Screen());
        Assert.Empty(EngineHost.exceptions);
    }
}
