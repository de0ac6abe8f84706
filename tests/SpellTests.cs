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

    static void Type(params string[] commands) { Program.Run(new StringReader(string.Join("\n", commands)), TextWriter.Null); }

    static string Screen() { return string.Join("\n", EngineHost.Describe().Concat(Scenes.Describe())); }

    // A new game's save with the given keys set (wands, spell levels, ammo), the level loaded, the
    // ground flattened and the player put in looking down at it (60 degrees).
    void Level(params (string key, int value)[] save)
    {
        PlayerPrefs.SetInt("master_volume", 100);
        PlayerPrefs.SetInt("look_sensitivity", 100);
        PlayerPrefs.SetInt("invert_look", 1);
        PlayerPrefs.SetInt("smooth_look", 0);
        Scenes.levelChunksAlong = 1;
        var saveLoad = new GameObject("SaveLoad").AddComponent<SaveLoad>();
        saveLoad.CreateNewGameData();
        foreach (var (key, value) in save) saveLoad.SetInt(key, value);
        saveLoad.SaveCurrentGame();
        EngineHost.LoadScene("level");
        terrain = TerrainManager.instance;
        var start = Object.FindObjectOfType<LevelStartingOnShip>();
        for (int i = 0; terrain.chunks_active.Count < terrain.data.numChunks; i++)
        {
            Assert.True(i < 3000, "the world did not load");
            EngineHost.Step(Program.FrameTime);
        }
        Type("wait 0.1");
        var voxels = terrain.data.allChunks[new IntVec3(0, 0, 0)].voxels;
        for (int x = 0; x < 32; x++)
            for (int z = 0; z < 32; z++)
                for (int y = 1; y < 256; y++) voxels.SetVoxel(new IntVec3(x, y, z), (byte)(y < 20 ? Vox.mat.GRASS : Vox.mat.AIR));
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
    }

    int Pooled(PooledType type) { return ObjectPool.instance.activeGrp.GetComponentsInChildren<Transform>().Count(t => t.parent == ObjectPool.instance.activeGrp.transform && t.name.StartsWith(type.ToString().ToLowerInvariant())); }

    int Air() { int n = 0; for (int x = 0; x < 32; x++) for (int z = 0; z < 32; z++) if (Raw(terrain, new IntVec3(x, 19, z)) == 0) n++; return n; }

    [Fact]
    public void SparkShotFiresWhileHeldSpendingManaAndBreaksTheGround()
    {
        Level();
        Assert.Contains("spell: Spark Shot (mana 200, ready)", Screen());
        float mana = player.GetMana();
        Type("hold Mouse0", "wait 0.5", "release Mouse0");
        Assert.True(player.GetMana() < mana - 20f, "mana " + player.GetMana());
        Type("wait 1");
        Assert.True(Air() > 0);
        Assert.Empty(EngineHost.exceptions);
    }
}
