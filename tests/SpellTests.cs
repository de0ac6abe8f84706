using System.IO;
using System.Linq;
using radium;
using UnityEngine;
using Xunit;

/// The spells in the level scene, cast with typed keys, on a world of one chunk flattened at height 20
/// (grass), the player standing in its middle with the wands and spell levels that the save gives.
public class SpellTests : GameTest
{
    TerrainManager terrain;
    FPSPlayer player;
    WandManager Wand { get { return player.wandManager; } }

    static string Screen() { return string.Join("\n", EngineHost.Describe().Concat(Scenes.Describe())); }

    // A new game's save with the given keys set (wands, spell levels, ammo), the level loaded, the
    // ground flattened and the player put in looking down at it (60 degrees).
    void Level(params (string key, int value)[] save)
    {
        PlayerPrefs.SetInt("master_volume", 100);
        PlayerPrefs.SetInt("look_sensitivity", 100);
        PlayerPrefs.SetInt("invert_look", 1);
        PlayerPrefs.SetInt("smooth_look", 0);
        terrain = LoadOneChunkLevel(saveLoad => { foreach (var (key, value) in save) saveLoad.SetInt(key, value); }, out _);
        var start = Find<LevelStartingOnShip>();
        Type("wait 0.1");
        var voxels = terrain.data.allChunks[new IntVec3(0, 0, 0)].voxels;
        for (int x = 0; x < 32; x++)
            for (int z = 0; z < 32; z++)
                for (int y = 1; y < 256; y++) voxels.SetVoxel(new IntVec3(x, y, z), (byte)(y < 20 ? Vox.mat.GRASS : Vox.mat.AIR));
        voxels.surfaceStateInitialized = false;
        voxels.InitializeSurfaceBlockState();
        ClearSeeds();
        Object.Destroy(start);
        var root = (GameObject)Object.Instantiate(start.playerPrefab, new Vector3(16.5f, 20f, 16.5f), Quaternion.identity);
        player = root.GetComponentInChildren<FPSPlayer>();
        start.camToggle.fpsCam = player.fpsCamTransform.gameObject;
        start.camToggle.target = ToggleTargetCam.TargetCameraEnum.FPS;
        ArgonMain.instance.forceStationary = false;
        ArgonMain.instance.loading = false;
        ArgonMain.instance.hudPanel.SetActive(true);
        Wand.StartCoroutine(Wand.SelectSpellAtStartUp());
        Type("wait 0.5", "mouse 0 60", "wait 1");
        player.FillAllManaBars(); // as the ship's furnace does
        Type("wait 0.1");
    }

    // The voxels of the ground that are air now.
    int Air() { int n = 0; for (int x = 0; x < 32; x++) for (int z = 0; z < 32; z++) for (int y = 1; y < 20; y++) if (Raw(terrain, new IntVec3(x, y, z)) == 0) n++; return n; }

    // The pooled objects of a type handed out and not yet back.
    int Out(string prefab) { Transform a = ObjectPool.instance.activeGrp.transform; return Enumerable.Range(0, a.childCount).Count(i => a.GetChild(i).name.StartsWith(prefab + "(")); }

    [Fact]
    public void NumberKeysChooseOwnedSpellsAndTheWheelPicksWithTheMouse()
    {
        Level(("zap_level", 1));
        Assert.Contains("spell: Spark Shot (mana 200, ready)", Screen());
        // Bolt is not owned: refused; Zap is
        Type("key Alpha3", "wait 1");
        Assert.Equal(0, Wand.currentSpellIndex);
        Type("key Alpha2", "wait 1");
        Assert.Equal(1, Wand.currentSpellIndex);
        Assert.Contains("spell: Zap (mana 200)", Screen());

        // the wheel, held open, slows time; the pointer up and left is nearest Spark Shot of the owned ones
        Type("hold Q", "wait 0.1");
        Assert.Equal(0.1f, Time.timeScale);
        Type("mouse -5000 5000", "wait 0.1");
        Assert.Contains("SpellName \"Spark Shot\"", Screen());
        Type("release Q", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Wand.currentSpellIndex);
        Assert.Contains("spell: Spark Shot (mana 200, ready); icon spark_shot", Screen());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void SparkShotAndZapSpendTheirAmmoAndKeepTheirPace()
    {
        Level(("zap_level", 1), ("MANA", 400));
        // five shots a second while held, ten mana each, each one breaking the voxel it hits
        Type("hold Mouse0", "wait 0.5", "release Mouse0");
        Assert.Equal(3, Out("spark_shot"));
        Assert.Equal(370f, player.GetMana());
        Type("wait 1");
        Assert.Equal(3, Air());

        // Zap takes all the mana, bombs the ground where it aims and then waits three seconds
        Type("key Alpha2", "wait 2.5");
        Assert.Equal(400f, player.GetMana());
        Type("key Mouse0", "wait 0.3");
        Assert.True(Air() > 10);
        Type("wait 1.5");
        float mana = player.GetMana();
        Type("key Mouse0");
        Assert.True(player.GetMana() > mana);
        Type("wait 1.5", "key Mouse0");
        Assert.True(player.GetMana() < 20f);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void SeekersSwarmBoltAndInfernoFireUpToTheirLimits()
    {
        Level(("bolt_level", 1), ("VITAL_TWIG", 1), ("seekers_level", 1), ("swarm_level", 1), ("CHARRED_SWITCH", 1), ("scorch_level", 1),
            ("inferno_level", 1), ("MANA", 400), ("ADAMANT", 300), ("FLAMESTONE", 300));
        // Seekers: six a second, three adamant each
        Type("key Alpha4", "wait 1");
        Type("hold Mouse0", "wait 0.4", "release Mouse0");
        Assert.Equal(3, Out("seeker"));
        Assert.Equal(291f, player.GetAdamant());

        // Swarm: thirty adamant a wasp, three wasps at level 1 however long it is held
        Type("key Alpha5", "wait 2", "hold Mouse0", "wait 3", "release Mouse0");
        Assert.Equal(3, Out("swarm_wasp"));
        // landed, they join the swarm's flock, which gathers them round it (at the player)
        Flock flock = Find<SwarmAI>().flock;
        Assert.Equal(3, flock.actors.Count);
        Assert.All(flock.actors, w => Assert.InRange(Vector3.Distance(w.position, flock.transform.position), 0f, 1.5f));

        // Bolt: a two-second charge gives a bolt for fifty mana, and no second while it lives
        Type("key Alpha3", "wait 2.5", "hold Mouse0", "wait 2.1");
        Assert.Equal(1, Out("bolt"));
        Assert.Equal(350f, player.GetMana());
        Type("wait 1", "release Mouse0", "wait 3", "key Mouse0 2.1");
        Assert.Equal(1, Out("bolt"));
        Assert.Equal(400f, player.GetMana());

        // Inferno: released after a second's charge, a spirit for eighty flamestone that dies after ten
        // seconds (through its Damageable) and is back in the pool four seconds later
        Type("key Alpha8", "wait 1", "key Mouse0 1.2");
        Assert.Equal(1, Out("inferno_ai"));
        Assert.Equal(220f, player.GetFlamestone());
        Type("wait 9");
        Assert.Equal(1, Out("inferno_ai"));
        Type("wait 5.5");
        Assert.Equal(0, Out("inferno_ai"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void FlameBurstChargesFliesAndBlastsAHotCraterThatPushesThePlayer()
    {
        Level(("CHARRED_SWITCH", 1), ("scorch_level", 1), ("inferno_level", 1), ("flame_burst_level", 1), ("FLAMESTONE", 300));
        Type("key Alpha9", "wait 2", "mouse 0 -30", "wait 0.1");
        float stone = player.GetFlamestone();
        // released before a second's charge: nothing; held longer: one burst for 70
        Type("key Mouse0 0.5", "wait 0.5");
        Assert.Equal(0, Out("flame_burst"));
        // nor when the charge is left for Inferno and taken up again with fire still held
        Type("hold Mouse0", "wait 0.5", "key Alpha8", "wait 1", "key Alpha9", "wait 1.5", "release Mouse0", "wait 0.1");
        Assert.Equal(0, Out("flame_burst"));
        Assert.Equal(stone, player.GetFlamestone());
        Type("key Mouse0 1.2");
        Assert.Equal(1, Out("flame_burst"));
        Assert.Equal(stone - 70f, player.GetFlamestone());
        // it lands in front of the player, who is pushed back from the blast
        Type("wait 0.3");
        Assert.True(player.fpsMovement.pushVelocity.z < -1f);
        Type("wait 1");
        Assert.True(Air() > 30, "crater " + Air());
        Assert.True(Out("scorch_flame") > 0);
        // the rim keeps its heat a while (ten degrees at most, a degree a second), then cools
        Type("wait 10");
        Assert.Equal(0, Out("scorch_flame"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void BlockShotGrabsAVoxelHoldsItAndThrowsItOrDropsIt()
    {
        Level(("VITAL_TWIG", 1), ("seekers_level", 1), ("swarm_level", 1), ("block_shot_level", 1), ("ADAMANT", 100));
        TerrainChunk chunk = terrain.data.allChunks[new IntVec3(0, 0, 0)];
        System.Func<int[]> tris = () => chunk.meshes.SelectMany(m => m.mesh.triangles).ToArray();
        Type("key Alpha6", "wait 2");
        var spell = Wand.spells[5].GetComponent<BlockShotSpell>();
        float adamant = player.GetAdamant();
        int[] before = tris();

        // held: the voxel under the view leaves the ground and comes to the wand's hold point
        Type("hold Mouse0", "wait 1");
        Assert.Equal(1, Air());
        Assert.True(spell.grabbingBlock);
        Assert.Equal(spell.holdPoint.position, spell.block.transform.position);
        Type("release Mouse0", "wait 0.1");
        Assert.False(spell.block.activeSelf);
        Assert.Equal(1, Out("block_shot"));
        Assert.Equal(adamant - 15f, player.GetAdamant());
        // the chunk's mesh is rebuilt on the mesher's thread
        Type("wait 1");
        for (int i = 0; i < 300 && before.SequenceEqual(tris()); i++) Type("wait 0.1");
        Assert.NotEqual(before, tris());

        // let go before it arrives: it falls as debris
        Type("wait 1");
        int debris = Out("terrain_debris");
        Type("key Mouse0 0.05");
        Assert.Equal(debris + 1, Out("terrain_debris"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ScorchHeatsTheGroundAndItsFireSpreadsHurtsAndBurnsOut()
    {
        Level(("CHARRED_SWITCH", 1), ("scorch_level", 3), ("FLAMESTONE", 300));
        Type("key Alpha7", "wait 4");
        float stone = player.GetFlamestone();
        Type("hold Mouse0", "wait 1");
        Assert.True(Out("scorch_flame") > 0);
        int fire = Out("fire_effect");
        Assert.True(fire > 0);
        Type("wait 1", "release Mouse0", "wait 1");
        Assert.True(Out("fire_effect") > fire);
        Assert.True(player.damageable.hitPoints < 100f);
        Type("wait 15");
        Assert.Equal(0, Out("fire_effect"));
        Assert.Equal(0, Out("scorch_flame"));
        Assert.Empty(EngineHost.exceptions);
    }
}
