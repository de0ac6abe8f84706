// The level-select scene ("level_select"), which the new-game cutscene and a loaded game go to:
// the globe with its level markers, the camera that zooms to it, and the level's name and message.
using UnityEngine;

public static partial class Scenes
{
    static void BuildLevelSelect()
    {
        new GameObject("InputControl").AddComponent<InputControl>();
        new GameObject("SaveLoad").AddComponent<SaveLoadSeeder>();

        var start = new GameObject("CamStart").transform;
        start.position = new Vector3(0f, 0f, -40f);
        var end = new GameObject("CamEnd").transform;
        end.position = new Vector3(0f, 0f, -14f);
        var cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var camAnim = cam.AddComponent<GlobeCamAnim>();
        camAnim.startLocation = start;
        camAnim.endLocation = end;

        var globe = new GameObject("Globe").transform;
        var selector = new GameObject("Selector").transform;
        // The level marker is art: a placeholder that keeps its place on the globe.
        GameObject marker = EngineHost.Prefab("level_marker", g => g.AddComponent<MeshRenderer>());

        var canvas = UI("Canvas", null);
        canvas.AddComponent<Canvas>();
        var manager = new GameObject("GlobeManager").AddComponent<GlobeManager>();
        manager.globe = globe;
        manager.nodePrefab = marker;
        manager.selector = selector;
        manager.camAnim = camAnim;
        manager.levelNameText = Label("LevelName", canvas.transform, "");
        manager.levelMessageText = Label("LevelMessage", canvas.transform, "");
        manager.unlockedLineMaterial = Resources.Load<Material>("materials/globe_line");
        manager.lockedLineMaterial = Resources.Load<Material>("materials/globe_line_locked");
    }
}
