using System.IO;
using System.Linq;
using radium;
using UnityEngine;
using Xunit;

/// The player's jobs in the level scene, driven by typed keys, on a world of one chunk whose ground
/// the test shapes: flat at height 20 unless a test raises or digs it.
public class PlayerJobsTests : GameTest
{
    TerrainManager terrain;
    FPSPlayer player;

    FPSMovement Movement { get { return player.fpsMovement; } }
    float Y { get { return Movement.transform.position.y; } }

    static string Screen() { return string.Join("\n", EngineHost.Describe().Concat(Scenes.Describe())); }

    /// A new game's save, the level loaded to its last chunk, the ground flattened (and shaped), and the
    /// player put in at a spot as LevelStartingOnShip puts it on the deck; with no spot, the ground as it
    /// came and the player on the deck.
    void Level(Vector3? at, System.Action shape = null, int nightmares = 0)
    {
        Vector3 ship;
        terrain = LoadOneChunkLevel(save => save.SetInt("NIGHTMARE", nightmares), out ship);
        var start = Find<LevelStartingOnShip>();
        // the ship's loading wall goes once every chunk is in
        Type("wait 0.1");
        Assert.Null(GameObject.Find("loadingWall"));
        if (at != null) Flatten();
        ClearSeeds();
        shape?.Invoke();

        // the ship back in its place, as at the end of the loading
        Object.DestroyImmediate(start);
        start.shipRoot.position = ship;
        var root = (GameObject)Object.Instantiate(start.playerPrefab, at ?? start.playerSpawnPoint.position, Quaternion.identity);
        root.transform.parent = start.playersGroup;
        player = root.GetComponentInChildren<FPSPlayer>();
        start.camToggle.fpsCam = player.fpsCamTransform.gameObject;
        start.camToggle.target = ToggleTargetCam.TargetCameraEnum.FPS;
        ArgonMain.instance.forceStationary = false;
        ArgonMain.instance.loading = false;
        ArgonMain.instance.hudPanel.SetActive(true);
        Type("wait 0.5");
    }

    void Flatten()
    {
        Set(0, 1, 0, 31, 19, 31, Vox.mat.GRASS);
        Set(0, 20, 0, 31, 255, 31, Vox.mat.AIR);
    }

    // The world voxels in the box (inclusive) set to a material.
    void Set(int x0, int y0, int z0, int x1, int y1, int z1, Vox.mat m)
    {
        for (int x = x0; x <= x1; x++)
            for (int y = y0; y <= y1; y++)
                for (int z = z0; z <= z1; z++)
                    terrain.data.allChunks[new IntVec3(0, 0, 0)].voxels.SetVoxel(new IntVec3(x, y, z), (byte)m);
    }

    // The highest the body gets from now until it stands again.
    float Apex()
    {
        float top = Y;
        for (int i = 0; i < 100 && !(Movement.touchingGround && Movement.body.velocity.y <= 0f && i > 5); i++)
        {
            Type("wait 0.05");
            top = Mathf.Max(top, Y);
        }
        return top;
    }

    void Hit(float amount, DamageType type)
    {
        DamageManager.instance.DamagePlayers(Movement.transform.position, new Damage(amount, type), 2f, false);
        Type("wait 0.1");
    }

    bool Has(Collectables c) { return player.inventory.GetResourceAmount(c) > 0; }

    [Fact]
    public void ThePlayerWalksClimbsJumpsLevitatesSwimsDrownsAndFalls()
    {
        // a plateau to walk off, a one-voxel step further on, and a pit deeper than the water to the east
        Level(new Vector3(8.5f, 45f, 3.5f), () =>
        {
            Set(0, 20, 0, 31, 44, 6, Vox.mat.GRANITE);
            Set(0, 20, 20, 23, 20, 31, Vox.mat.GRASS);
            Set(24, 3, 0, 31, 19, 31, Vox.mat.AIR);
        });
        Assert.True(Movement.touchingGround);
        Assert.Equal(46f, Y, 1);

        // off the edge: 25 units down at about 50 a second take 22 of 100
        Type("key W 1.5", "wait 2");
        Assert.Equal(21f, Y, 1);
        Assert.InRange(player.damageable.hitPoints, 70f, 85f);

        // on along the flat and up the step
        Type("key W 3.5");
        Assert.True(Movement.transform.position.z > 20.5f, Movement.transform.position + " hp " + player.damageable.hitPoints);
        Assert.Equal(22f, Y, 1);

        // a held jump burns mana for a higher jump than a tap
        Type("wait 1");
        float ground = Y, mana = player.GetMana();
        Type("key Space 0.05");
        float tap = Apex() - ground;
        Type("wait 1");
        Type("key Space 0.6");
        float held = Apex() - ground;
        Assert.InRange(tap, 2f, 4f);
        Assert.True(held > tap + 1f, tap + " then " + held);
        Assert.True(player.GetMana() < mana);

        // fed, a second press while falling levitates on mana, held to a slow sink while it lasts
        player.EatItem(player.inventory.GetResource(Collectables.RIPE_COB));
        Type("wait 1", "key Space 0.05", "wait 0.2");
        mana = player.GetMana();
        EngineHost.SetKey(KeyCode.Space, true);
        Type("wait 1.5");
        // a step of gravity (1) a fixed step, taken off again by the levitation
        Assert.True(Movement.levitating);
        Assert.True(Y > ground + 1f && Movement.body.velocity.y >= -1.01f, Y - ground + " " + Movement.body.velocity.y);
        Assert.InRange(player.GetMana(), mana - 80f, mana - 70f);
        EngineHost.SetKey(KeyCode.Space, false);
        Type("wait 2");
        Assert.Equal(ground, Y, 1);

        // east into the pit: the water (level 10) takes the fall, the player sinks under it
        Type("key S 1", "key D 4", "wait 1");
        Assert.True(Movement.inWater && Movement.belowWater, Movement.transform.position.ToString());
        Assert.True(Camera.main.GetComponent<CameraUnderwater>().underwaterPlane.activeSelf);
        Assert.Contains("HUD: ", Screen());
        float health = player.damageable.hitPoints;
        Type("key LeftControl 1");
        Assert.Equal(4f, Y, 1);

        // ten seconds under water, then 20 every 2 seconds
        Type("wait 7");
        Assert.Equal(health, player.damageable.hitPoints);
        Assert.Contains("; air ", Screen());
        Type("wait 4.5");
        Assert.Equal(health - 40f, player.damageable.hitPoints);
        Assert.True(Movement.drowning);

        // Space swims up to the air again
        Type("key Space 3");
        Assert.False(Movement.belowWater || Camera.main.GetComponent<CameraUnderwater>().underwater);
        Assert.Equal(0f, Movement.timeUnderwater);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ANewPlayerStepsOffTheDeckOntoTheIslandAndAFallOf100EndsOnTheGround()
    {
        // the ship moored beside the island's edge: hungry, so with no levitation, a step to starboard
        Level(null);
        Assert.True(Has(Collectables.HUNGRY) && Movement.touchingGround);
        Type("key D 1.5", "wait 2");
        Vector3 at = Movement.transform.position;
        Assert.True(at.x > 0.5f && Movement.touchingGround, at.ToString());
        Assert.InRange(Y - Top(terrain, (int)at.x, (int)at.z), 1f, 3f);
        Assert.True(player.damageable.hitPoints > 0f);

        // from 100 above flat ground the landing comes at about 100 a second, which kills (60 does), on the ground
        Flatten();
        Movement.transform.position = new Vector3(16.5f, 21f, 16.5f);
        Type("wait 0.5");
        Movement.transform.position = new Vector3(16.5f, 121.1f, 16.5f);
        Type("wait 3");
        Assert.True(player.damageable.hitPoints <= 0f && ArgonMain.instance.levelFailed);
        Assert.InRange(Y, 20f, 21f);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheMouseTurnsTheViewAsTheOptionsSayAndZoomNarrowsIt()
    {
        // settings kept from before the field of view was one of them: full sensitivity, inverted, not smoothed
        PlayerPrefs.SetInt("master_volume", 100);
        PlayerPrefs.SetInt("look_sensitivity", 100);
        PlayerPrefs.SetInt("invert_look", 1);
        PlayerPrefs.SetInt("smooth_look", 0);
        Level(new Vector3(16.5f, 20f, 16.5f));
        Camera view = Camera.main;
        Assert.Equal(85f, view.fieldOfView, 0);

        // 90 pixels right are 9 units, 90 degrees at full sensitivity; the body turns with the view
        Type("mouse 90 0");
        Assert.Equal(90f, view.transform.eulerAngles.y, 1);
        Type("key W 1");
        Assert.True(Movement.transform.position.x > 19f && Mathf.Abs(Movement.transform.position.z - 16.5f) < 0.2f);

        // inverted: the mouse up looks down
        Type("mouse 0 30");
        Assert.Equal(30f, view.transform.eulerAngles.x, 1);
        Assert.Contains("camera (", Screen());

        // zoom (the right button) narrows the view and halves the turning
        EngineHost.SetKey(KeyCode.Mouse1, true);
        Type("wait 0.5");
        Assert.Equal(45f, view.fieldOfView, 0);
        Type("mouse 0 -20");
        Assert.Equal(20f, view.transform.eulerAngles.x, 1);
        EngineHost.SetKey(KeyCode.Mouse1, false);
        Type("wait 0.5");
        Assert.Equal(85f, view.fieldOfView, 0);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void HungerEatingHealingAndStatusEffectsComeAndGo()
    {
        Level(new Vector3(16.5f, 20f, 16.5f));
        Damageable health = player.damageable;
        Assert.Contains("stomach empty; effects hungry", Screen());

        // hungry, a wound does not heal
        Hit(30f, DamageType.BLUDGEON);
        Assert.Equal(70f, health.hitPoints);
        Type("wait 10");
        Assert.Equal(70f, health.hitPoints);

        // rye fills the stomach and boosts adamant while it lasts; fed, health comes back 5 each 10 seconds
        Assert.True(player.EatItem(player.inventory.GetResource(Collectables.RYE)));
        Type("wait 1");
        Assert.False(Has(Collectables.HUNGRY));
        Assert.True(Has(Collectables.BOOST_EARTH));
        Assert.Contains("\"Ate Rye Grass\"", Screen());
        Assert.Equal(75f, health.hitPoints);
        Type("wait 10.5");
        Assert.Equal(80f, health.hitPoints);
        Assert.Contains("stomach rye 81%; effects boost_earth", Screen());

        // acid poisons, and the poisoned do not heal
        Hit(10f, DamageType.ACID);
        Assert.True(Has(Collectables.POISONED));
        Type("wait 0.5");
        Assert.Contains("\"My blood is poisoned!\"", Screen());
        Type("wait 11");
        Assert.Equal(70f, health.hitPoints);

        // a blow that leaves 20 or less traumatizes
        Hit(55f, DamageType.BLUDGEON);
        Assert.True(Has(Collectables.TRAUMATIZED));

        // a bloodcap waits in the second slot: it heals 100 and clears the poison and the trauma
        Assert.True(player.EatItem(player.inventory.GetResource(Collectables.BLOODCAP)));
        Type("wait 0.5");
        Assert.Equal(100f, health.hitPoints);
        Assert.False(Has(Collectables.POISONED) || Has(Collectables.TRAUMATIZED));
        Assert.True(player.StomachFull());

        // once the rye is digested the bloodcap moves in, and the boost goes with the rye
        Type("wait 37");
        Assert.False(Has(Collectables.BOOST_EARTH) || Has(Collectables.HUNGRY));
        Assert.Equal(Collectables.BLOODCAP, player.stomach.item.type);
        Assert.Contains("stomach bloodcap 9", Screen());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ANightmareRevivesThePlayerOnTheShipAndWithoutOneThePlayerDies()
    {
        Level(new Vector3(16.5f, 20f, 16.5f), null, 1);
        string save = SaveLoad.instance.GetString("file_path");
        Assert.True(File.Exists(save));

        // a mortal blow with a Nightmare: back to 100, the Nightmare spent, traumatized, then the ship
        Hit(150f, DamageType.BLUDGEON);
        Assert.Equal(100f, player.damageable.hitPoints);
        Assert.False(Has(Collectables.NIGHTMARE));
        Assert.True(Has(Collectables.TRAUMATIZED));
        Type("wait 0.5");
        Assert.Contains("\"I awoke from death, as if from a Nightmare.\"", Screen());
        Assert.False(ArgonMain.instance.levelFailed);
        Type("wait 4.5");
        Assert.True(Vector3.Distance(Movement.transform.position, Ship.instance.spawnPoint.transform.position) < 2f, Movement.transform.position + " " + Ship.instance.spawnPoint.transform.position);
        Assert.True(Movement.touchingGround);
        Assert.False(ArgonMain.instance.forceStationary);
        Assert.Contains("\"I have no more Nightmares!\"", Screen());

        // without one the player dies: it sinks to the deck, the death screen comes, the save is gone
        Hit(150f, DamageType.BLUDGEON);
        Type("wait 0.5");
        Assert.True(player.damageable.hitPoints <= 0f);
        Assert.Equal(0.5f, Movement.capsule.height);
        Assert.True(ArgonMain.instance.levelFailed);
        Assert.Contains("\"You Died\"", Screen());
        Assert.False(File.Exists(save));
        Type("wait 3");
        Assert.Contains("\"Return to menu\"", Screen());
        Type("key Return", "wait 0.5");
        Assert.Equal("startup", EngineHost.currentScene);
        Assert.Empty(EngineHost.exceptions);
    }
}
