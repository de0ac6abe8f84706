// The scene builders that the engine's scene files held, registered by name, and the parts of
// `screen` that the game's own objects add.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        EngineHost.SetLayers(Layers);
        // The player stands on its own smooth floor, whose friction its movement sets; the voxel boxes
        // round it are for the other bodies.
        EngineHost.SetLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("WorldCollision"), false);
        InputBindings.Register();
        EngineHost.RegisterScene("startup", BuildStartup);
        EngineHost.RegisterScene("level_select", BuildLevelSelect);
        EngineHost.RegisterScene("end_cutscene", BuildEndCutscene);
        EngineHost.RegisterScene("splash", BuildSplash);
        RegisterLevel();
    }

    // The level scene's builder, in LevelScene.cs.
    static partial void RegisterLevel();

    // The engine's built-in layers, then the project's own (layer 15 is the one the terrain draws in).
    public static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
        "Player", "NPCs", "NPCGhosts", "Ship", "WorldCollision", "PlayerFloor", "Debris", "VoxelTerrain",
        "Ragdolls", "Objects", "Quest Shields" };

    public static List<string> Describe()
    {
        var lines = new List<string>();
        foreach (ArgonSelectionManager manager in Object.FindObjectsOfType<ArgonSelectionManager>())
            if (manager.enabled && manager.currentSelection != null && manager.currentSelection.gameObject.activeInHierarchy)
                lines.Add("selected: " + manager.currentSelection.name);
        foreach (ArgonScrollList list in Object.FindObjectsOfType<ArgonScrollList>())
            if (list.GetSelectedIndex() >= 0) lines.Add("selected row: " + (list.GetSelectedIndex() + 1) + " of " + list.GetItems().Count);
        foreach (Splash splash in Object.FindObjectsOfType<Splash>()) lines.Add("splash [alpha " + splash.mySplash.color.a.ToString("0.00") + "]");
        DescribeOptions(lines);
        DescribePlayer(lines);
        DescribeSpells(lines);
        DescribeItems(lines);
        DescribeCourse(lines);
        DescribeEnemies(lines);
        DescribeQuests(lines);
        return lines;
    }

    // What the level's gameplay parts add to `screen`, each in its own file.
    static partial void DescribeSpells(List<string> lines);
    static partial void DescribeItems(List<string> lines);
    static partial void DescribeCourse(List<string> lines);
    static partial void DescribeEnemies(List<string> lines);
    static partial void DescribeQuests(List<string> lines);

    // Helpers for building UI objects as the scene held them.
    internal static GameObject UI(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name, typeof(RectTransform));
        if (parent != null) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    internal static TMPro.TextMeshProUGUI Label(string name, Transform parent, string text)
    {
        var t = UI(name, parent).AddComponent<TMPro.TextMeshProUGUI>();
        t.text = text;
        return t;
    }
}
