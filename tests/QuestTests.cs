using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The quest chains in the level scene, on a world of 3 x 3 chunks (more where the chain's landmarks need
/// the room): the save set to a biome as the level select sets it, the player put in at the world's
/// corner farthest from the chain's landmark (held where it is put), then put on the stair of each quest
/// object's landmark model, a few steps below its top, walked up to the object and turned to face it.
public class QuestTests : GameTest
{
    TerrainManager terrain;
    FPSPlayer player;

    static string Screen() { return string.Join("\n", EngineHost.Describe().Concat(Scenes.Describe())); }

    static QuestManager Quests { get { return QuestManager.instance; } }

    /// A new game's save set to the level, the level loaded to its last chunk, what the terrain seeded
    /// cleared, and the player put in as LevelStartingOnShip puts it, the HUD (and with it the start banner) up.
    void Level(BiomeEnum biome, bool sideQuest, VoxelLandmark farFrom, int chunks = 3)
    {
        Scenes.levelChunksAlong = chunks;
        var save = new GameObject("SaveLoad").AddComponent<SaveLoad>();
        save.CreateNewGameData();
        save.SetInt("current_level_biome", (int)biome);
        save.SetAsBool("current_level_sidequest", sideQuest);
        save.SaveCurrentGame();
        EngineHost.LoadScene("level");
        terrain = TerrainManager.instance;
        var start = Find<LevelStartingOnShip>();
        Vector3 ship = start.shipRoot.position;
        for (int i = 0; terrain.chunks_active.Count < terrain.data.numChunks; i++)
        {
            Assert.True(i < 5000, "the world did not load");
            EngineHost.Step(Program.FrameTime);
        }
        ClearSeeds();
        Object.Destroy(start);
        start.shipRoot.position = ship;
        // the world's corner farthest from the landmark: more than 45 away on a world 96 wide or more
        Vector3 p = terrain.WorldVoxelToWorldSpace(Landmark(farFrom).location);
        int x = p.x < chunks * 16 ? chunks * 32 - 2 : 1, z = p.z < chunks * 16 ? chunks * 32 - 2 : 1;
        var root = (GameObject)Object.Instantiate(start.playerPrefab, new Vector3(x + 0.5f, Top(terrain, x, z) + 1f, z + 0.5f), Quaternion.identity);
        root.transform.parent = start.playersGroup;
        player = root.GetComponentInChildren<FPSPlayer>();
        player.fpsMovement.body.isKinematic = true;
        Ship.instance.SetFurnaceOff();
        start.camToggle.fpsCam = player.fpsCamTransform.gameObject;
        start.camToggle.target = ToggleTargetCam.TargetCameraEnum.FPS;
        ArgonMain.instance.forceStationary = false;
        ArgonMain.instance.loading = false;
        Type("wait 0.1");
        ArgonMain.instance.hudPanel.SetActive(true);
    }

    LandmarkVoxelAssetSet Landmark(VoxelLandmark type) { return terrain.currentBiome.assets.GetLandmark(type); }

    // Turns the player's view onto an object.
    void Face(Component target)
    {
        player.mouseLook.ForceFaceDirection(target.transform.position - player.fpsCamTransform.position);
        Type("wait 0.2");
    }

    // Up the stair of the spirit tree (a tower of half width 6, 39 high) to its top, beside the meditation spot.
    void ClimbTree(Meditate spot)
    {
        Climb(player, Landmark(VoxelLandmark.SPIRIT_TREE).location, 6, 39, 0, spot.transform.position + new Vector3(1.5f, 0f, 0f));
        Face(spot);
    }

    // The door answers Use: locked, or (unlocked) the furnace is still cold.
    static string Door()
    {
        ShipDoor.instance.TryLeaveLevel();
        Type("wait 0.5");
        return Screen();
    }

    [Fact]
    public void ASpiritTreeLevelFindsTheTreeMeditatesAndUnlocksTheDoorWithTheLogOnTheHUD()
    {
        Level(BiomeEnum.FLORID_VALE, false, VoxelLandmark.SPIRIT_TREE);
        Type("wait 2.5");
        Assert.Contains("\"Florid Vale\nTraveling to the Florid Peak\"", Screen());
        Assert.Equal(Quest.FIND_SPIRIT_TREE, Quests.CurrentQuest());
        Type("wait 3");
        string screen = Screen();
        Assert.Contains("QuestLog\n        Quest1 \"Find Vita's tree on this island.\"", screen);
        Assert.Contains("NextQuest \"Find Vita's tree on this island.\"", screen);
        Assert.Contains("quest: FIND_SPIRIT_TREE", screen);
        Assert.Contains("Cannot leave. You have unfinished business here.", Door());

        // the tree is found within 45 of it (across the ground): not at 46, at 44
        var tree = Find<Meditate>();
        Vector3 top = tree.transform.position;
        player.fpsMovement.transform.position = top + new Vector3(-46f, 0f, 0f);
        Type("wait 2.5");
        Assert.Equal(Quest.FIND_SPIRIT_TREE, Quests.CurrentQuest());
        player.fpsMovement.transform.position = top + new Vector3(-44f, 0f, 0f);
        Type("wait 1.5");
        Assert.Equal(Quest.MEDITATE_ON_TREE, Quests.CurrentQuest());

        // up the tree's stair to its top, facing the spot: E meditates; the fuel quest follows and the door opens
        Assert.True(Raw(terrain, terrain.WorldSpaceToWorldVoxel(top)) != 0 && Top(terrain, (int)top.x, (int)top.z) == (int)top.y);
        ClimbTree(tree);
        Assert.Contains("Meditate in Vita's energy\nUse: E", Screen());
        Type("key E", "wait 3.5");
        screen = Screen();
        Assert.Contains("Quest Complete: Vita's Tree Revealed Next Islands", screen);
        Assert.Contains("Island Complete: Next Island Unlocked!", screen);
        Assert.Contains("Quest1 \"Collect 15 Bitumen\"\n        Quest2 \"Meditate at the top of Vita's tree.\"\n        Quest3 \"Find Vita's tree on this island.\"\n        Quest4 \"\"", screen);
        Assert.Contains("quest: FIND_BITUMEN", screen);
        Assert.Contains("steam: achievements GURU;", screen);
        Assert.True(tree.earthEffects.activeSelf);
        Assert.Contains("Ship not powered.", Door());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ACollectChainFindsTheItemNearbyAndTakesItWithE()
    {
        Level(BiomeEnum.SINKING_CLIFFS, false, VoxelLandmark.QUEST_LANDMARK, 16);
        Type("wait 2.5");
        Assert.Equal(Quest.FIND_PAZUZU_TREEHOUSE, Quests.CurrentQuest());
        // the shackles lie on the temple's top, at the landmark's key point
        LandmarkVoxelAssetSet temple = Landmark(VoxelLandmark.QUEST_LANDMARK);
        var shackles = Find<QuestCollectable>();
        Assert.Equal(terrain.WorldVoxelToWorldSpace(temple.location + temple.asset.keyPoints[0]), shackles.transform.position);
        Assert.True(Raw(terrain, temple.location + temple.asset.keyPoints[0] + new radium.IntVec3(0, -1, 0)) != 0);
        Type("wait 4");
        Assert.Equal(Quest.FIND_PAZUZU_TREEHOUSE, Quests.CurrentQuest());

        // found within 45 of it on the temple's stair (a tower of half width 4, 91 high), taken at its top with
        // E: into the inventory, and the spirit tree's quest follows
        Climb(player, temple.location, 4, 91, 0, shackles.transform.position + new Vector3(1.5f, 0f, 0f));
        Face(shackles);
        Type("wait 3.5");
        Assert.Equal(Quest.GET_GOLDEN_SHACKLES, Quests.CurrentQuest());
        Assert.Contains("Take the Golden Shackles\nUse: E", Screen());
        Type("key E", "wait 3.5");
        Assert.Equal(1, player.inventory.GetResourceAmount(Collectables.GOLDEN_SHACKLES));
        Assert.False(shackles);
        Assert.Contains("Quest Complete: Found Golden Shackles", Screen());
        Assert.Contains("\"Find Vita's tree on this island.\"", Screen());
        Assert.Contains(Quests.CurrentQuest(), new[] { Quest.FIND_SPIRIT_TREE, Quest.MEDITATE_ON_TREE });
        Assert.Single(Object.FindObjectsOfType<Meditate>());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ASideQuestLevelBuildsTheDemonPortalWhichIsFoundClosedWithEAndLeadsToTheFuel()
    {
        Level(BiomeEnum.FLORID_VALE, true, VoxelLandmark.QUEST_LANDMARK, 12);
        Type("wait 2.5");
        Assert.Equal(Quest.FIND_DEMON_PORTAL, Quests.CurrentQuest());
        // a spiral of 32 platforms up from the landmark's key point, a wild skull on every sixth, the portal on the top one
        LandmarkVoxelAssetSet landmark = Landmark(VoxelLandmark.QUEST_LANDMARK);
        var portal = Find<DemonPortal>();
        float rise = portal.transform.position.y - terrain.WorldVoxelToWorldSpace(landmark.location + landmark.asset.keyPoints[0]).y;
        Assert.InRange(rise, 58f, 62f);
        Assert.Equal(6, GameObject.Find("/PREFABS").GetComponentsInChildren<Transform>(true).Count(t => t.name == "actors/wild_skull(Clone)"));
        Type("wait 3");
        Assert.Equal(Quest.FIND_DEMON_PORTAL, Quests.CurrentQuest());

        // up the stair of the tower in the spiral's middle (half width 1) to its top, 2 above the highest the
        // last platform comes, out along the bridge toward the last platform's angle, and off it onto the platform
        const int high = 88;
        Vector3 middle = terrain.WorldVoxelToWorldSpace(landmark.location + new radium.IntVec3(0, high, 0));
        Vector3 along = new Vector3(Mathf.Sin(15f - 15f / 32f), 0f, Mathf.Cos(15f - 15f / 32f)), over = middle + along * Vector3.Dot(portal.transform.position - middle, along);
        Climb(player, landmark.location, 1, high, high - 14, over, over + new Vector3(along.z, 0f, -along.x) * 3f);
        Face(portal);
        Type("wait 1");
        Assert.Equal(Quest.CLOSE_DEMON_PORTAL, Quests.CurrentQuest());
        Assert.Contains("Close the Demon Portal\nUse: E", Screen());
        Type("key E", "wait 1");
        Assert.False(portal.rings.activeSelf);
        Assert.Equal(Quest.CLOSE_DEMON_PORTAL, Quests.CurrentQuest());
        Type("wait 1.5");
        Assert.Equal(Quest.FIND_BITUMEN, Quests.CurrentQuest());
        Assert.Contains("Ship not powered.", Door());

        // the fuel quests complete themselves: enough bitumen taken, then a ship fuel crafted
        TakeBitumen(player, 3);
        Assert.Equal(Quest.CRAFT_FUEL, Quests.CurrentQuest());
        player.inventory.SetResourceAmount(Collectables.SPIRIT_DUST, RI.DUST_IN_FUEL);
        CraftFuel();
        Assert.Equal(Quest.LEAVE_ISLAND, Quests.CurrentQuest());
        Type("wait 3.5");
        Assert.Contains("Quest1 \"Add fuel to furnace and leave island.\"", Screen());
        Assert.Empty(EngineHost.exceptions);
    }

    static GameObject Named(string name) { return Object.FindObjectsOfType<Transform>().Single(t => t.name == name).gameObject; }

    // The boss's death takes it and completes its quest (the bosses' code does it when they die).
    static void KillBoss(Quest kill, GameObject boss)
    {
        Object.Destroy(boss);
        Quests.CompleteQuest(kill);
        Type("wait 3.5");
    }

    [Fact]
    public void ABossChainFindsTheCircleSummonsInsideTheShieldAndAfterTheBossMeditates()
    {
        Level(BiomeEnum.GOLDEN_WASTE, false, VoxelLandmark.SPIRIT_TREE, 6);
        Vector3 far = player.fpsMovement.transform.position;
        Type("wait 2.5");
        // the crown on the sarcophagus (a tower of half width 4, 24 high), up its stair
        var crown = Find<QuestCollectable>();
        Climb(player, Landmark(VoxelLandmark.QUEST_LANDMARK).location, 4, 24, 0, crown.transform.position + new Vector3(1.5f, 0f, 0f));
        Face(crown);
        Type("wait 3.5", "key E");
        player.fpsMovement.transform.position = far;
        Type("wait 3.5");
        Assert.Equal(Quest.FIND_WASTE_TREE, Quests.CurrentQuest());

        // the circle at the tree's third key point (half a voxel back), found within 45, on the platform it
        // stamps on the top of the tower under it (half width 4, 18 high), up its stair
        LandmarkVoxelAssetSet tree = Landmark(VoxelLandmark.SPIRIT_TREE);
        var circle = Find<SummonCircle>();
        Assert.Equal(terrain.WorldVoxelToWorldSpace(tree.location + tree.asset.keyPoints[2]) - new Vector3(0.5f, 0f, 0f), circle.transform.position);
        Climb(player, tree.location + new radium.IntVec3(26, 0, -20), 4, 18, 0, circle.transform.position + new Vector3(3f, 0f, 0f));
        Type("wait 2");
        Assert.Equal(Quest.SUMMON_HORIK, Quests.CurrentQuest());
        // it can be used only standing in it
        var use = circle.GetComponent<InteractableItem>();
        Assert.False(use.enabled);
        Walk(player, circle.transform.position);
        Face(circle);
        Assert.True(use.enabled);
        Assert.Contains("Summon Horik\nUse: E", Screen());
        Type("key E", "wait 0.5");
        Assert.Equal(Quest.KILL_HORIK, Quests.CurrentQuest());
        GameObject boss = Named("actors/bosses/horik(Clone)");
        Assert.Equal(terrain.WorldVoxelToWorldSpace(tree.location + tree.asset.keyPoints[1]), boss.transform.position);
        // the shield round the tree, its walls up while the player is inside
        ShieldManager shield = ShieldManager.instance;
        Assert.Contains("quest: KILL_HORIK; arena shield up", Screen());
        Vector3 inside = terrain.WorldVoxelToWorldSpace(tree.location);
        Assert.Equal(new Vector3(inside.x, 100f, inside.z), shield.shieldBounds.center);
        player.fpsMovement.transform.position = new Vector3(inside.x + 40f, 150f, inside.z);
        Type("wait 0.5");
        Assert.All(shield.GetComponents<BoxCollider>(), b => Assert.True(b.enabled));
        player.fpsMovement.transform.position = new Vector3(inside.x + 60f, 150f, inside.z);
        Type("wait 0.5");
        Assert.All(shield.GetComponents<BoxCollider>(), b => Assert.False(b.enabled));

        KillBoss(Quest.KILL_HORIK, boss);
        Assert.Equal(Quest.GET_TOP_HORIKS_TREE, Quests.CurrentQuest());
        Assert.False(shield.on);
        Assert.Contains("Quest Complete: Destroyed Horik!", Screen());
        Assert.Contains("steam: achievements KING_KILLER;", Screen());
        Assert.Contains("Cannot leave.", Door());
        ClimbTree(Find<Meditate>());
        Type("key E", "wait 0.5");
        Assert.Equal(Quest.FIND_BITUMEN, Quests.CurrentQuest());
        Assert.Contains("Ship not powered.", Door());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheLastLevelsBossChainEndsTheGameAtTheTormentedSoul()
    {
        Level(BiomeEnum.GASPING_BURROWS, false, VoxelLandmark.BOSS_SPAWN);
        string saveFile = SaveLoad.instance.GetString("file_path");
        Type("wait 2.5");
        Assert.Equal(Quest.SCALE_THE_GREAT_STUMP, Quests.CurrentQuest());
        // up the stair round the stump (half width 25, 216 above its foot) to its rim, round to the circle
        var circle = Find<SummonCircle>();
        LandmarkVoxelAssetSet stump = Landmark(VoxelLandmark.BOSS_SPAWN);
        Vector3 rim = terrain.WorldVoxelToWorldSpace(stump.location + new radium.IntVec3(-18, 216, -18));
        Climb(player, stump.location + stump.offset, 25, 16, 0, rim, circle.transform.position);
        Face(circle);
        Type("wait 2");
        Assert.Equal(Quest.SUMMON_THE_PRIME_TORMENT, Quests.CurrentQuest());
        Assert.Contains("Summon The Prime Torment\nUse: E", Screen());
        Type("key E", "wait 0.5");
        Assert.Equal(Quest.KILL_THE_PRIME_TORMENT, Quests.CurrentQuest());
        Assert.Equal(circle.transform.position + new Vector3(20f, -10f, 0f), Named("actors/bosses/prime_torment(Clone)").transform.position);
        Assert.Equal(48f, ShieldManager.instance.shieldWidth);
        // with the shield up, back up the stair from 10 below its roof (200) to the rim, as a player who died or fell climbs
        int below = 216 + stump.location.y - 190;
        Climb(player, stump.location + stump.offset, 25, 16, 0, below, rim);
        Assert.True(ShieldManager.instance.on);

        // the soul on the floor of the pit inside the rim: down into it, E releases it, the save goes and the
        // end follows
        KillBoss(Quest.KILL_THE_PRIME_TORMENT, Named("actors/bosses/prime_torment(Clone)"));
        Assert.Equal(Quest.RELEASE_TORMENTED_SOULS, Quests.CurrentQuest());
        var soul = Find<TormentedSoul>();
        Assert.Equal(terrain.WorldVoxelToWorldSpace(stump.location + stump.asset.keyPoints[1]), soul.transform.position);
        Assert.True(File.Exists(saveFile));
        Walk(player, soul.transform.position - new Vector3(2.5f, 0f, 0f));
        Face(soul);
        Type("key E", "wait 1");
        Assert.False(File.Exists(saveFile));
        Type("wait 4");
        Assert.Equal("end_cutscene", EngineHost.currentScene);
        Assert.Empty(EngineHost.exceptions);
    }
}
