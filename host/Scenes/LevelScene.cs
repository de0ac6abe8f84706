// The level scene ("level"): the voxel world of the level's biome (the biome comes from the save,
// as GlobeManager leaves it), with what the terrain needs: the settings, the day cycle, the root
// "/PREFABS" that seeded objects go under, a main camera and the minimap.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Chunks of 32 x 256 x 32 voxels along x and along z; tests make a smaller world.
    public static int levelChunksAlong = 32;

    static partial void RegisterLevel()
    {
        EngineHost.RegisterScene("level", BuildLevel);
        EngineHost.RegisterAsset(PlayerPrefab.Path, PlayerPrefab.Build());
        EnemyPrefabs.Register(); // before the level's parts, whose seeds pick among the enemies' own
    }

    static void BuildLevel()
    {
        // art: the spirit tree models; a blank one stands in where none is registered
        foreach (string biome in new[] { "florid_peaks", "golden_waste", "mottled_swamp", "sinking_cliffs" })
        {
            string folder = "voxels/" + biome + "/spirit_trees/";
            if (Resources.LoadAll<TextAsset>(folder).Length == 0) EngineHost.RegisterAsset(folder + "spirit_tree", new TextAsset());
        }

        new GameObject("PREFABS");

        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(-20f, 60f, levelChunksAlong * 16f);

        new GameObject("ArgonSettings").AddComponent<ArgonSettings>();
        new GameObject("TimeOfDay").AddComponent<TimeOfDay>().biomeSettings = new BiomeSettings[0];

        // TerrainManager wakes before the prefab manager and the minimap, which read it in Awake.
        var terrain = new GameObject("Terrain");
        var data = new GameObject("terrain_data").AddComponent<TerrainData>();
        data.transform.parent = terrain.transform;
        data.chunksAlongX = data.chunksAlongZ = levelChunksAlong;
        var manager = terrain.AddComponent<TerrainManager>();
        manager.assets = terrain.AddComponent<ScatterSets>();
        terrain.AddComponent<TerrainPrefabManager>();
        terrain.AddComponent<VineGenerator>();

        var canvas = UI("Canvas", null);
        canvas.AddComponent<Canvas>();
        var map = new GameObject("MapManager").AddComponent<MapManager>();
        map.mapImage = UI("Map", canvas.transform).AddComponent<Image>();
        map.fogImage = UI("Fog", canvas.transform).AddComponent<Image>();
        map.mapImageColors = new Texture2D(Vox.COUNT * 2, 1); // art: the map colour of each material

        new GameObject("BlocksOfInterest").AddComponent<TerrainBlocksOfInterest>();
        BuildLevelShip();
        BuildLevelPlayer();
        BuildLevelSpells();
        BuildLevelItems();
        BuildLevelCourse();
        BuildLevelEnemies();
        BuildLevelBosses();
        BuildLevelQuests();
    }

    // The level's gameplay parts, each in its own file: spells, items, the level's course, enemies, quests.
    static partial void BuildLevelSpells();
    static partial void BuildLevelItems();
    static partial void BuildLevelCourse();
    static partial void BuildLevelEnemies();
    static partial void BuildLevelBosses();
    static partial void BuildLevelQuests();
}
