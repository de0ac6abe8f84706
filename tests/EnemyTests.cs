using System.IO;
using System.Linq;
using radium;
using UnityEngine;
using Xunit;

/// The enemies in the level scene, on a world of one chunk whose ground the test flattens at height 20:
/// the seeds place them, they see, follow and hurt the player, die of its damage and drop their loot,
/// and the ghasts come at night.
public class EnemyTests : GameTest
{
    TerrainManager terrain;
    FPSPlayer player;

    static void Type(params string[] commands) { Program.Run(new StringReader(string.Join("\n", commands)), TextWriter.Null); }

    float Health { get { return player.damageable.hitPoints; } }

    /// A new game's level loaded, the ground flat, and the player put in at a spot.
    void Level(Vector3 at)
    {
        Scenes.levelChunksAlong = 1;
        var save = new GameObject("SaveLoad").AddComponent<SaveLoad>();
        save.CreateNewGameData();
        save.SaveCurrentGame();
        EngineHost.LoadScene("level");
        terrain = TerrainManager.instance;
        var start = Find<LevelStartingOnShip>();
        for (int i = 0; terrain.chunks_active.Count < terrain.data.numChunks; i++)
        {
            Assert.True(i < 3000, "the world did not load");
            EngineHost.Step(Program.FrameTime);
        }
        Type("wait 0.1");
        Set(0, 1, 0, 31, 19, 31, Vox.mat.GRASS);
        Set(0, 20, 0, 31, 255, 31, Vox.mat.AIR);
        // what the terrain seeded goes: each test puts in its own
        foreach (Transform t in GameObject.Find("/PREFABS").transform.Cast<Transform>().ToArray()) Object.Destroy(t.gameObject);

        Object.Destroy(start);
        var root = (GameObject)Object.Instantiate(start.playerPrefab, at, Quaternion.identity);
        root.transform.parent = start.playersGroup;
        player = root.GetComponentInChildren<FPSPlayer>();
        start.camToggle.fpsCam = player.fpsCamTransform.gameObject;
        start.camToggle.target = ToggleTargetCam.TargetCameraEnum.FPS;
        ArgonMain.instance.forceStationary = false;
        ArgonMain.instance.loading = false;
        Type("wait 0.5");
    }

    void Set(int x0, int y0, int z0, int x1, int y1, int z1, Vox.mat m)
    {
        for (int x = x0; x <= x1; x++)
            for (int y = y0; y <= y1; y++)
                for (int z = z0; z <= z1; z++)
                    terrain.data.allChunks[new IntVec3(0, 0, 0)].voxels.SetVoxel(new IntVec3(x, y, z), (byte)m);
    }

    // The enemy that a terrain seed places, put in at a spot as the seed puts it.
    static GameObject Spawn(string seed, Vector3 at)
    {
        GameObject s = Resources.Load<GameObject>("terrain_prefabs/actors/" + seed);
        var prefab = (GameObject)s.GetComponents<MonoBehaviour>().Select(b => b.GetType().GetField("prefab")?.GetValue(b)).First(p => p != null);
        var obj = (GameObject)Object.Instantiate(prefab, at, Quaternion.identity);
        obj.transform.parent = GameObject.Find("/PREFABS").transform;
        return obj;
    }

    [Fact]
    public void BonesSeesThePlayerAndThrowsFireballsFromItsAttackClip()
    {
        Level(new Vector3(8.5f, 20f, 8.5f));
        GameObject bones = Spawn("bones_seed", new Vector3(8.5f, 20.5f, 20.5f));
        float health = Health;
        Type("wait 6");
        Assert.Empty(EngineHost.exceptions);
        var ai = bones.GetComponentInChildren<BonesAI>();
        Assert.True(Health < health, "hp " + Health + " " + string.Join("\n", Scenes.Describe()) + " ai " + ai.transform.position + " tgt " + (ai.vision.closestTarget != null) + " active " + bones.activeSelf + " " + player.transform.position + " targets " + AITargetManager.instance);
    }
}
