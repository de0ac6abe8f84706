using System.IO;
using System.Linq;
using radium;
using UnityEngine;
using Xunit;

/// The item jobs in the level scene, driven by typed keys, on a world of one chunk whose ground the
/// test flattens at height 20: food, the chest and its loot, the crafting screen's tabs and the map.
public class ItemTests : GameTest
{
    TerrainManager terrain;
    FPSPlayer player;

    static void Type(params string[] commands) { Program.Run(new StringReader(string.Join("\n", commands)), TextWriter.Null); }

    static string Screen() { return string.Join("\n", EngineHost.Describe().Concat(Scenes.Describe())); }

    PlayerInventory Inventory { get { return player.inventory; } }

    /// A new game's save (set up further by the test), the level loaded, the ground flat, and the
    /// player put in at (8, 21, 8) facing north, as LevelStartingOnShip puts it on the deck.
    void Level(System.Action<SaveLoad> save = null)
    {
        Scenes.levelChunksAlong = 1;
        var data = new GameObject("SaveLoad").AddComponent<SaveLoad>();
        data.CreateNewGameData();
        save?.Invoke(data);
        data.SaveCurrentGame();
        EngineHost.LoadScene("level");
        terrain = TerrainManager.instance;
        var start = Find<LevelStartingOnShip>();
        Vector3 ship = start.shipRoot.position;
        for (int i = 0; terrain.chunks_active.Count < terrain.data.numChunks; i++)
        {
            Assert.True(i < 3000, "the world did not load");
            EngineHost.Step(Program.FrameTime);
        }
        Type("wait 0.1");
        VoxelContainer voxels = terrain.data.allChunks[new IntVec3(0, 0, 0)].voxels;
        for (int x = 0; x < 32; x++)
            for (int z = 0; z < 32; z++)
                for (int y = 1; y < 256; y++)
                    voxels.SetVoxel(new IntVec3(x, y, z), (byte)(y < 20 ? Vox.mat.GRASS : Vox.mat.AIR));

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
        Put("terrain_prefabs/static/ripe_cob_prefab", new Vector3(8.5f, 20f, 10.5f));
        Type("mouse 0 -60", "wait 0.3");
        Assert.Contains("ripe cob\nUse: E / None\nCollect: R / None", Screen());
        // E eats it: it flies to the view, fills the stomach and goes
        Type("key E", "wait 0.5");
        Assert.Equal(Collectables.RIPE_COB, player.stomach.item.type);
        Assert.Equal(0, Inventory.GetResourceAmount(Collectables.RIPE_COB));
        Assert.Empty(GameObject.Find("/PREFABS").GetComponentsInChildren<CollectableItem>());

        // R stores the next one, and the notification names it
        Put("terrain_prefabs/static/ripe_cob_prefab", new Vector3(8.5f, 20f, 10.5f));
        Type("wait 0.2", "key R", "wait 0.5");
        Assert.Equal(1, Inventory.GetResourceAmount(Collectables.RIPE_COB));
        Assert.Contains("\"+1 Ripe Cob\"", Screen());

        // with the store full, collecting is refused and the cob stays, ready again
        Inventory.SetResourceAmount(Collectables.RIPE_COB, Inventory.GetResourceMax(Collectables.RIPE_COB));
        Put("terrain_prefabs/static/ripe_cob_prefab", new Vector3(8.5f, 20f, 10.5f));
        Type("wait 0.2", "key R", "wait 0.5");
        Assert.Contains("\"I can't carry anymore Ripe Cobs\"", Screen());
        Assert.Single(GameObject.Find("/PREFABS").GetComponentsInChildren<CollectableItem>());
        Assert.Contains("Collect: R", Screen());
        Assert.Empty(EngineHost.exceptions);
    }
}
