// The options of the title scene ("startup"): the settings keeper, an Options button on the main
// menu, and four tabs after the menus' own: the options menu, the game options (volume, look), the
// graphics options and the controls page with its remapping.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildStartupOptions(ArgonStartup startup)
    {
        new GameObject("ArgonSettings").AddComponent<ArgonSettings>();
        GameObject music = GameObject.Find("/MainMusic");
        if (music != null)
            foreach (AudioSource source in music.GetComponents<AudioSource>())
                music.AddComponent<MusicVolumeAdjuster>().musicSource = source;

        ArgonTabbedPanels tabs = startup.tabManager;
        GameObject canvas = startup.black.transform.parent.gameObject;
        var selection = canvas.GetComponent<ArgonSelectionManager>();
        if (selection == null) selection = canvas.AddComponent<ArgonSelectionManager>();
        int optionsTab = tabs.panels.Length;
        var panels = new List<GameObject>(tabs.panels);
        foreach (string name in new[] { "OptionsPanel", "GameOptionsPanel", "GraphicsPanel", "ControlsPanel" })
            panels.Add(UI(name, tabs.transform));
        tabs.panels = panels.ToArray();
        GameObject optionsPanel = panels[optionsTab], gamePanel = panels[optionsTab + 1],
            graphicsPanel = panels[optionsTab + 2], controlsPanel = panels[optionsTab + 3];

        // The main menu's Options button, between Load Game and How To Play when the menus are there.
        Transform mainPanel = tabs.panels[0].transform;
        Transform loadGame = mainPanel.Find("LoadGame"), howToPlay = mainPanel.Find("HowToPlay");
        var optionsButton = Button("Options", mainPanel, "Options", 4);
        if (loadGame != null && howToPlay != null)
        {
            foreach (string below in new[] { "HowToPlay", "Exit" })
                mainPanel.Find(below).GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, -60f);
            Chain(loadGame.GetComponent<ArgonSelectable>(), optionsButton);
            Chain(optionsButton, howToPlay.GetComponent<ArgonSelectable>());
        }
        else
        {
            // Without the main menu's buttons nothing else selects one on the main tab.
            EngineHost.Wire(tabs.panelSwitched, selection, "SetCurrentSelection", optionsButton);
        }

        // The options menu: a button for each page.
        Label("Title", optionsPanel.transform, "Options");
        ArgonSelectable[] pages =
        {
            Button("GameOptions", optionsPanel.transform, "Game", 1),
            Button("Graphics", optionsPanel.transform, "Graphics", 2),
            Button("Controls", optionsPanel.transform, "Controls", 3),
            Button("OptionsBack", optionsPanel.transform, "Back", 4),
        };
        Column(pages);
        foreach (ArgonSelectable s in pages) OpenTab(s.onCancel, tabs, 0, selection, optionsButton);
        OpenTab(pages[3].onClick, tabs, 0, selection, optionsButton);
        OpenTab(optionsButton.onClick, tabs, optionsTab, selection, pages[0]);

        // Game options: volumes and look.
        var game = gamePanel.AddComponent<GameOptionsUI>();
        Label("Title", gamePanel.transform, "Game Options");
        game.masterVolumeScrollbar = OptionsSlider("MasterVolume", gamePanel.transform, "Master Volume", 1, game, "ApplyMasterVolume");
        game.musicVolumeScrollbar = OptionsSlider("MusicVolume", gamePanel.transform, "Music Volume", 2, game, "ApplyMusicVolume");
        game.lookSensitivityScrollbar = OptionsSlider("LookSensitivity", gamePanel.transform, "Look Sensitivity", 3, game, "ApplyLookSensitivity");
        game.smoothCheckmark = OptionsToggle("SmoothLook", gamePanel.transform, "Smooth Look", 4, game, "ApplyLookSmooth");
        game.invertCheckmark = OptionsToggle("InvertLook", gamePanel.transform, "Invert Look", 5, game, "ApplyInvertLook");
        OpenPage(pages[0], tabs, optionsTab + 1, optionsTab, selection, gamePanel);

        // Graphics options.
        var graphics = graphicsPanel.AddComponent<GraphicsUI>();
        Transform g = graphicsPanel.transform;
        Label("Title", g, "Graphics");
        graphics.resolutionScrollbar = OptionsSlider("Resolution", g, "Resolution", 1, graphics, "ApplyScreenSettings");
        graphics.fullscreenCheckmark = OptionsToggle("Fullscreen", g, "Fullscreen", 2, graphics, "ApplyScreenSettings");
        graphics.fovScrollbar = OptionsSlider("FieldOfView", g, "Field Of View", 3, graphics, "ApplyFOV");
        graphics.brightnessScrollbar = OptionsSlider("Brightness", g, "Brightness", 4, graphics, "ApplyBrightness");
        graphics.viewDistanceScrollbar = OptionsSlider("ViewDistance", g, "View Distance", 5, graphics, "ApplyViewDistance");
        graphics.oceanReflectionCheckmark = OptionsToggle("OceanReflections", g, "Ocean Reflections", 6, graphics, "ApplyOceanReflections");
        graphics.bloomCheckmark = OptionsToggle("Bloom", g, "Bloom", 7, graphics, "ApplyBloom");
        graphics.fpsCheckmark = OptionsToggle("ShowFPS", g, "Show FPS", 8, graphics, "ApplyFPS");
        graphics.fxaaCheckmark = OptionsToggle("FXAA", g, "FXAA", 9, graphics, "ApplyFXAA");
        graphics.vsyncCheckmark = OptionsToggle("VSync", g, "VSync", 10, graphics, "ApplyVSync");
        var resetGraphics = Button("ResetGraphics", g, "Reset All", 11);
        EngineHost.Wire(resetGraphics.onClick, graphics, "ResetAll");
        OpenPage(pages[1], tabs, optionsTab + 2, optionsTab, selection, graphicsPanel);

        // Controls: the list of actions, where up and down pick the row and Remap asks for its new
        // key; the key prompt; the reset confirmation.
        var controls = controlsPanel.AddComponent<ControlsUI>();
        var listView = UI("ActionListView", controlsPanel.transform);
        Label("Title", listView.transform, "Controls");
        Label("Columns", listView.transform, "Action / Key / Mouse / Pad");
        var list = UI("ActionList", listView.transform).AddComponent<ArgonScrollList>();
        list.content = UI("Content", list.transform).GetComponent<RectTransform>();
        list.itemPrefab = ControlRowPrefab();
        list.visibleItems = 8;
        var remap = Button("Remap", listView.transform, "Remap", 10);
        var resetControls = Button("ResetControls", listView.transform, "Reset", 10);
        var back = Button("ControlsBack", listView.transform, "Back", 10);
        ArgonSelectable[] row = { remap, resetControls, back };
        for (int i = 0; i < row.Length; i++)
        {
            row[i].GetComponent<RectTransform>().anchoredPosition = new Vector2((i - 1) * 320f, -600f);
            if (i > 0) { row[i].left = row[i - 1]; row[i - 1].right = row[i]; }
            EngineHost.Wire(row[i].onCancel, controls, "GoBack");
        }
        EngineHost.Wire(remap.onClick, controls, "StartPollingForInput");
        EngineHost.Wire(resetControls.onClick, controls, "AskResetControlSettings");
        EngineHost.Wire(back.onClick, controls, "GoBack");
        var prompt = UI("PressAnyKeyPanel", controlsPanel.transform, false);
        controls.pressAnyKeyInstructions = Label("Instructions", prompt.transform, "");
        controls.pressAnyKey = controls.pressAnyKeyInstructions.gameObject.AddComponent<ArgonSelectable>();
        var confirm = UI("ConfirmResetPanel", controlsPanel.transform, false);
        Label("Question", confirm.transform, "Reset the controls to their defaults?");
        var yes = Button("YesReset", confirm.transform, "Yes", 1);
        var no = Button("NoReset", confirm.transform, "No", 2);
        Column(yes, no);
        EngineHost.Wire(yes.onClick, controls, "ConfirmResetControlSettings");
        EngineHost.Wire(no.onClick, controls, "CancelResetControlSettings");
        foreach (ArgonSelectable s in new[] { yes, no }) EngineHost.Wire(s.onCancel, controls, "CancelResetControlSettings");
        controls.actionListView = listView;
        controls.actionList = list;
        controls.remapButton = remap;
        controls.pressAnyKeyPanel = prompt;
        controls.confirmResetPanel = confirm;
        controls.confirmResetButton = yes;
        controls.cancelResetButton = no;
        OpenTab(controls.goBack, tabs, optionsTab, selection, pages[2]);
        OpenTab(pages[2].onClick, tabs, optionsTab + 3, selection, remap);
    }

    // An options page opened from its button on the options menu; cancel on any of its elements
    // goes back to that button.
    static void OpenPage(ArgonSelectable button, ArgonTabbedPanels tabs, int tab, int optionsTab, ArgonSelectionManager selection, GameObject page)
    {
        ArgonSelectable[] elements = page.GetComponentsInChildren<ArgonSelectable>(true);
        Column(elements);
        OpenTab(button.onClick, tabs, tab, selection, elements[0]);
        foreach (ArgonSelectable s in elements) OpenTab(s.onCancel, tabs, optionsTab, selection, button);
    }

    // On the event: show the tab, then select the element (if any).
    static void OpenTab(UnityEngine.Events.UnityEvent ev, ArgonTabbedPanels tabs, int tab, ArgonSelectionManager selection, ArgonSelectable select)
    {
        EngineHost.Wire(ev, tabs, "ShowPanel", tab);
        if (select != null) EngineHost.Wire(ev, selection, "SetCurrentSelection", select);
    }

    // A row of the controls list: the action, its key, mouse button and pad element.
    static GameObject ControlRowPrefab()
    {
        return EngineHost.Prefab("ControlRow", row =>
        {
            row.AddComponent<RectTransform>();
            row.AddComponent<ArgonScrollListItem>();
            var item = row.AddComponent<ArgonControlListItem>();
            item.actionText = Label("Action", row.transform, "");
            item.keyText = Label("Key", row.transform, "");
            item.mouseText = Label("Mouse", row.transform, "");
            item.joystickText = Label("Pad", row.transform, "");
        });
    }

    // An options element on the given line from the top: its label and the selectable.
    // A left/right stepper with its value beside it; a change calls the page's Apply method.
    static ArgonScrollBar OptionsSlider(string name, Transform parent, string text, int line, Object page, string apply)
    {
        ArgonSelectable s = Button(name, parent, text, line);
        var bar = s.gameObject.AddComponent<ArgonScrollBar>();
        bar.valueText = Label("Value", s.transform, "");
        bar.valueText.rectTransform.anchoredPosition = new Vector2(320f, 0f);
        EngineHost.Wire(bar.valueChanged, page, apply);
        return bar;
    }

    // A checkbox that confirm or a click flips; a change calls the page's Apply method.
    static ArgonToggleSelectableImage OptionsToggle(string name, Transform parent, string text, int line, Object page, string apply)
    {
        ArgonSelectable s = Button(name, parent, text, line);
        var toggle = s.gameObject.AddComponent<ArgonToggleSelectableImage>();
        toggle.checkImage = UI("Check", s.transform).AddComponent<Image>();
        EngineHost.Wire(toggle.stateChanged, page, apply);
        return toggle;
    }


    static void Chain(ArgonSelectable above, ArgonSelectable below)
    {
        above.down = below;
        below.up = above;
    }

    // What the options pages show besides their texts: each checkbox, and the display and volumes.
    static void DescribeOptions(List<string> lines)
    {
        foreach (ArgonToggleSelectableImage t in Object.FindObjectsOfType<ArgonToggleSelectableImage>())
            lines.Add(t.name + ": " + (t.GetState() ? "on" : "off"));
        if (!Object.FindObjectOfType<GraphicsUI>() && !Object.FindObjectOfType<GameOptionsUI>()) return;
        string line = "display " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " fullscreen" : " windowed")
            + ", vsync " + QualitySettings.vSyncCount + ", master volume " + AudioListener.volume.ToString("0.00");
        var music = Object.FindObjectOfType<MusicVolumeAdjuster>();
        if (music) line += ", music volume " + music.musicSource.volume.ToString("0.00");
        lines.Add(line);
    }
}
