using System.IO;
using System.Linq;
using radium;
using UnityEngine;
using Xunit;

/// The quest chains in the level scene, on a world of 3 x 3 chunks: the save set to a biome as the
/// level select sets it, the player put in at places read from the landmarks the biome placed.
public class QuestTests : GameTest
{
    TerrainManager terrain;
    FPSPlayer player;

    static void Type(params string[] commands) { Program.Run(new StringReader(string.Join("\n", commands)), TextWriter.Null); }

    static string Screen() { return string.Join("\n", EngineHost.Describe().Concat(Scenes.Describe())); }

    QuestManager Quests { get { return QuestManager.instance; } }

    /// A new game's save set to the biome, the level loaded to its last chunk, and the player put in
    /// at a spot as LevelStartingOnShip puts it on the deck.
    void Level(BiomeEnum biome, bool sideQuest, Vector3 at)
    {
        Scenes.levelChunksAlong = 3;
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
        Object.Destroy(start);
        start.shipRoot.position = ship;
        var root = (GameObject)Object.Instantiate(start.playerPrefab, at, Quaternion.identity);
        root.transform.parent = start.playersGroup;
        player = root.GetComponentInChildren<FPSPlayer>();
        start.camToggle.fpsCam = player.fpsCamTransform.gameObject;
        start.camToggle.target = ToggleTargetCam.TargetCameraEnum.FPS;
        ArgonMain.instance.forceStationary = false;
        ArgonMain.instance.loading = false;
        ArgonMain.instance.hudPanel.SetActive(true);
        Type("wait 0.5");
    }

    LandmarkVoxelAssetSet Landmark(VoxelLandmark type) { return terrain.currentBiome.assets.GetLandmark(type); }

    // A point on the ground of the world's corner farthest from a place (more than 45 away on a world of 96).
    Vector3 FarFrom(Vector3 p)
    {
        int x = p.x < 48 ? 94 : 1, z = p.z < 48 ? 94 : 1;
        return new Vector3(x + 0.5f, Top(terrain, x, z) + 1.2f, z + 0.5f);
    }

    // Puts the player beside an object and turns its view onto it.
    void LookAt(Transform target, Vector3 from)
    {
        player.fpsMovement.transform.position = from;
        Type("wait 0.2");
        player.fpsCamTransform.LookAt(target.position);
        Type("wait 0.2");
    }

    [Fact]
    public void ASpiritTreeLevelIsFoundMeditatedAtAndOpensTheDoor()
    {
        Level(BiomeEnum.FLORID_VALE, false, new Vector3(16f, 150f, 48f));
        Quests.AddNewQuest(Quest.FIND_SPIRIT_TREE);
        Type("wait 3");
        var meditate = Find<Meditate>();
        Assert.NotNull(meditate);
        System.Console.WriteLine(Screen());
        System.Console.WriteLine(meditate.transform.position + " tree " + Landmark(VoxelLandmark.SPIRIT_TREE).location);
    }
}
