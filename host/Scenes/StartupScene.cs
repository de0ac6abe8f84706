// The title scene ("startup"): the splash, the black overlay, the title background and the tabbed menu.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildStartup()
    {
        // First, so that it wakes before the objects that read InputControl.instance in Awake, and
        // reads the input each frame before the menus do.
        new GameObject("InputControl").AddComponent<InputControl>();

        var canvas = UI("Canvas", null);
        canvas.AddComponent<Canvas>();

        var titleBackground = UI("TitleBackground", canvas.transform);
        titleBackground.AddComponent<Image>();

        var tabs = UI("Menu", canvas.transform);
        var tabManager = tabs.AddComponent<ArgonTabbedPanels>();
        var mainPanel = UI("MainPanel", tabs.transform);
        Label("Title", mainPanel.transform, "Main Menu");
        tabManager.panels = new[] { mainPanel };

        var splash = UI("Splash", canvas.transform);
        splash.AddComponent<Image>();

        var black = UI("Black", canvas.transform);
        black.AddComponent<Image>().color = Color.black;
        var blackGroup = black.AddComponent<CanvasGroup>();

        var startup = new GameObject("ArgonStartup").AddComponent<ArgonStartup>();
        startup.splashScreen = splash;
        startup.tabManager = tabManager;
        startup.black = blackGroup;
        startup.titleBackground = titleBackground;
        EngineHost.Wire(tabManager.panelSwitched, startup, "PanelSwitchedCallback");

        BuildStartupMenus(startup);
        BuildStartupOptions(startup);
    }

    // The menus on the tabs (StartupMenus.cs): main menu, new game, load game, how to play.
    static partial void BuildStartupMenus(ArgonStartup startup);
}
