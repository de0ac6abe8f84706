using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// The level's course on a world of one chunk, the player on the ship's deck as the level's start
/// puts it there: pause, the start banner, leaving through the ship's door, day and night with
/// hiding in the ship, the music's danger, and what Steam keeps of the run.
public class CourseTests : GameTest
{
    FPSPlayer player;
    Ship ship;

    static string Screen() { return string.Join("\n", EngineHost.Describe().Concat(Scenes.Describe())); }

    /// A new game's save in the given biome, the level loaded, the sky above the ground cleared (in the
    /// ship's chunk), the terrain's creatures gone (the ship is moored beside them), and the level started as
    /// LevelStartingOnShip starts it: the player on the deck, the clock at dawn, the furnace out, the HUD up.
    void Level(int biome = 1, int chunks = 1)
    {
        Scenes.levelChunksAlong = chunks;
        var save = new GameObject("SaveLoad").AddComponent<SaveLoad>();
        save.CreateNewGameData();
        save.SetInt("current_level_biome", biome);
        save.SaveCurrentGame();
        EngineHost.LoadScene("level");
        TerrainManager terrain = TerrainManager.instance;
        // the start's part is played here, so the ship stays in its place
        var start = Find<LevelStartingOnShip>();
        Object.DestroyImmediate(start);
        for (int i = 0; terrain.chunks_active.Count < terrain.data.numChunks; i++)
        {
            Assert.True(i < 3000, "the world did not load");
            EngineHost.Step(Program.FrameTime);
        }
        VoxelContainer voxels = terrain.data.allChunks[new radium.IntVec3(0, 0, chunks / 2)].voxels;
        for (int x = 0; x < 32; x++)
            for (int y = 60; y < 256; y++)
                for (int z = 0; z < 32; z++)
                    voxels.SetVoxel(new radium.IntVec3(x, y, z), (byte)Vox.mat.AIR);
        ClearSeeds();
        var root = (GameObject)Object.Instantiate(start.playerPrefab, start.playerSpawnPoint.position, Quaternion.identity);
        root.transform.parent = start.playersGroup;
        player = root.GetComponentInChildren<FPSPlayer>();
        start.camToggle.fpsCam = player.fpsCamTransform.gameObject;
        start.camToggle.target = ToggleTargetCam.TargetCameraEnum.FPS;
        ship = Ship.instance;
        ship.SetFurnaceOff();
        ArgonMain.instance.forceStationary = false;
        ArgonMain.instance.loading = false;
        ArgonMain.instance.hudPanel.SetActive(true);
        Type("wait 1");
    }

    /// Looks at one of the ship's interactables and presses E.
    void Use(Component item)
    {
        player.mouseLook.ForceFaceDirection(item.transform.position - Camera.main.transform.position);
        Type("wait 0.1", "key E", "wait 0.6");
    }

    [Fact]
    public void EscapePausesResumeReturnsToPlayAndQuitGoesToTheTitle()
    {
        Level();
        string save = SaveLoad.instance.GetString("file_path");
        Type("key Escape");
        Assert.True(ArgonMain.instance.paused);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("\"Quit to Desktop\"", Screen());
        Assert.Contains("selected: Resume", Screen());
        Type("key Return");
        Assert.False(ArgonMain.instance.paused || ArgonMain.instance.pausePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // again, down to quit to menu: the title comes with time running, the save kept
        Type("wait 0.5", "key Escape", "key DownArrow", "key Return", "wait 9");
        Assert.Equal("startup", EngineHost.currentScene);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("selected: ", Screen());
        Assert.True(File.Exists(save));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheFurnaceFueledAndTheDoorOpenedThePlayerLeavesAndTheLevelIsPassed()
    {
        Level(1, 3);
        ShipDoor door = ShipDoor.instance;
        Use(door);
        Assert.Contains("\"Cannot leave. You have unfinished business here.\"", Screen());
        // the quests open the door (FIND_BITUMEN, LEAVE_ISLAND, the level's last quest): here the tree's
        // stair (a tower of half width 6, 39 high) climbed, E meditates on its top, and the player is taken
        // back to the deck (as an Ancient Scroll takes it)
        ClearSeeds();
        Type("wait 1.5");
        var spot = Find<Meditate>();
        Climb(player, TerrainManager.instance.currentBiome.assets.GetLandmark(VoxelLandmark.SPIRIT_TREE).location, 6, 39, 0,
            spot.transform.position + new Vector3(1.5f, 0f, 0f));
        player.mouseLook.ForceFaceDirection(spot.transform.position - Camera.main.transform.position);
        Type("wait 0.2", "key E", "wait 0.5");
        ArgonMain.instance.TeleportToShip();
        Type("wait 4");
        Use(door);
        Assert.Contains("\"Ship not powered. Add 1 Ship Fuel to furnace.\"", Screen());
        Use(ship.furnaceInteractable);
        Assert.Contains("\"Requires 1 Ship Fuel (Craft from Bitumen + Spirit Dust)\"", Screen());

        // a crafted fuel goes into the furnace; the door then ends the level
        TakeBitumen(player, 3);
        player.inventory.SetResourceAmount(Collectables.SPIRIT_DUST, RI.DUST_IN_FUEL);
        CraftFuel();
        player.inventory.GainResource(Collectables.SPIRIT_DUST_COLLECTED, 7);
        Use(ship.furnaceInteractable);
        Assert.True(ship.furnaceOn && ship.shipLight.enabled);
        Assert.Equal(10f, ship.smoke.emissionRate);
        Assert.Equal(0, player.inventory.GetResourceAmount(Collectables.SHIP_FUEL));
        Assert.Contains("ship: furnace on", Screen());
        Use(door);
        Assert.True(ArgonMain.instance.levelComplete);
        Assert.True(ArgonMain.instance.levelCompletePanel.activeSelf);
        Assert.True(MusicManager.instance.masterMusicVolume < 1f);

        // the stats, this level's against the totals, are moved into the totals and saved
        Type("wait 7");
        Assert.Contains("\"Spirit Dust :\"", Screen());
        Assert.Contains("\"7 / 7\"", Screen());
        Assert.Contains("\"Press Use to continue\"", Screen());
        var saved = new SaveGame();
        SaveLoad.instance.LoadFileIntoSaveGame(SaveLoad.instance.GetString("file_path"), saved);
        Assert.Equal(7, saved.ints["SPIRIT_DUST_COLLECTED_TOTAL"]);
        Assert.Equal(0, saved.ints["SPIRIT_DUST_COLLECTED"]);
        Assert.Equal(1, saved.ints["level_passed"]);

        // a press: the level select, this level done and the next one open
        Type("key E", "wait 1");
        Assert.Equal("level_select", EngineHost.currentScene);
        Assert.Equal(0, SaveLoad.instance.GetInt("level_0"));
        Assert.Equal(1, SaveLoad.instance.GetInt("level_1"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void AfterTheLastBiomeTheLevelCompleteScreenGoesToTheEndingWithTheTotals()
    {
        Level(Biome.Labels.Length - 1);
        player.inventory.GainResource(Collectables.SPIRIT_DUST_COLLECTED, 7);
        ArgonMain.instance.levelComplete = true;
        Type("wait 7", "key E", "wait 1");
        Assert.Equal("end_cutscene", EngineHost.currentScene);
        // past the story, the ending's numbers are the save's totals, this level's counted in
        Type("key Return", "key Return", "key Return", "wait 7");
        Assert.Contains("\"Spirit Dust\"", Screen());
        Assert.Contains("\"x7\"", Screen());
        Assert.Contains("\"Final Score: 700\"", Screen());
        Assert.Contains("\"Total Time: 00h:", Screen());
        // past the ending, the title
        Type("key Return", "wait 0.5");
        Assert.Equal("startup", EngineHost.currentScene);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheStartBannerShowsTheBiomeAtTwoSecondsStartsItsQuestAndHidesAtNine()
    {
        Level(1);
        Assert.DoesNotContain("Florid Vale", Screen());
        Type("wait 1.2");
        Assert.Contains("\"Florid Vale\nTraveling to the Florid Peak\"", Screen());
        // (on a world of one chunk the tree is within the 45 that find it, so it may be found at once)
        Assert.Contains(QuestManager.instance.CurrentQuest(), new[] { Quest.FIND_SPIRIT_TREE, Quest.MEDITATE_ON_TREE });
        Type("wait 7");
        Assert.DoesNotContain("Florid Vale", Screen());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void DayTurnsToNightAndHidingInTheShipSkipsToTheMorning()
    {
        Level();
        var hatch = GameObject.Find("/ShipRoot/Ship/Model/Hatch").transform;
        Color day = RenderSettings.ambientLight;
        Use(hatch);
        Assert.Contains("\"I cannot hide till the moon is up.\"", Screen());

        // the clock runs (600 s a day): from late afternoon into the night, and the sky darkens
        TimeOfDay.instance.timeOfDay = 0.55f;
        Type("wait 30");
        Assert.Equal(0.6f, TimeOfDay.instance.timeOfDay, 2);
        Assert.Contains(" (night)", Screen());
        Assert.True(RenderSettings.ambientLight.grayscale < day.grayscale / 3f, RenderSettings.ambientLight + " by day " + day);

        // hidden in the ship the night passes: morning, the player dropped back on the deck, hungry
        player.EatItem(player.inventory.GetResource(Collectables.RYE));
        Use(hatch);
        Assert.True(ArgonMain.instance.hiding);
        Type("wait 10");
        Assert.False(ArgonMain.instance.hiding || player.damageable.invincible);
        Assert.InRange(TimeOfDay.instance.timeOfDay, 0.01f, 0.02f);
        Assert.Contains(" (day)", Screen());
        Assert.True(player.gameObject.activeInHierarchy);
        Assert.True(player.fpsMovement.touchingGround);
        Assert.InRange(player.transform.position.y - ship.spawnPoint.transform.position.y, 0f, 2f);
        Assert.Null(player.stomach.item);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void MusicTurnsToCombatWhileDangerIsRaisedAndBackAfter()
    {
        Level();
        // an enemy that attacks raises the danger each frame it attacks
        for (int i = 0; i < 40; i++)
        {
            MusicManager.instance.PlayerIsInDanger();
            Type("wait 0.1");
        }
        // combat comes in after 1.5 s in danger, full 2 s later; the danger falls from 3 s after the
        // last one, and below half combat fades out over 6 s
        Assert.Contains("music: combat 01_florid_vale_combat 100%, peace 01_florid_vale_peace 100%", Screen());
        Type("wait 5");
        Assert.Contains("_combat 100%", Screen());
        Type("wait 9");
        Assert.Contains("_combat 0%, peace 01_florid_vale_peace 100%", Screen());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void EatingWhileStarvingIsAnAchievementAndEatingAndTimePlayedAreStats()
    {
        var log = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        Level();
        player.EatItem(player.inventory.GetResource(Collectables.RYE));
        Type("wait 0.5");
        System.Console.SetOut(console);
        Assert.Contains("Achievement 'STARVING' unlocked!", log.ToString());
        Assert.Contains("steam: achievements STARVING; stats NUM_WINS 0, NUM_DEATHS 0, FOOD_EATEN 1", Screen());
        // the time played counts, five seconds at a time, as it passes
        System.Func<int> seconds = () => int.Parse(Screen().Split("SECONDS_IN_GAME ")[1].Split('\n')[0]);
        int played = seconds();
        Type("wait 30");
        Assert.InRange(seconds() - played, 25, 35);
        Assert.Empty(EngineHost.exceptions);
    }

}
