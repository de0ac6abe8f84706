// The menus of the title scene ("startup"), on the tabs that StartupScene.cs makes: the main menu
// (continue, new game, load game, how to play, exit), the new-game modes and confirmation, the save
// list, the how-to-play slides, the save keeper, the new-game cutscene and the menu music.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public const int MainTab = 0, NewGameTab = 1, LoadGameTab = 2, HowToPlayTab = 3;
    // Longer than the cutscene's 30 s of playing time, after which it loads the level select.
    public const float IntroMovieSeconds = 31f;

    // The slides are pictures (missing art): each stands here as its caption.
    public static readonly string[] HowToPlaySlides = { "How To Play 1 of 3", "How To Play 2 of 3", "How To Play 3 of 3" };

    static partial void BuildStartupMenus(ArgonStartup startup)
    {
        // A root object, so that the SaveLoad it adds outlives scene loads.
        new GameObject("SaveLoad").AddComponent<SaveLoadSeeder>();

        var music = new GameObject("MainMusic");
        foreach (string track in new[] { "title_theme", "title_ambience" })
        {
            var source = music.AddComponent<AudioSource>();
            source.clip = EngineHost.Clip("sounds/music/" + track, 120f);
            source.loop = true;
        }

        ArgonTabbedPanels tabManager = startup.tabManager;
        Transform canvas = startup.black.transform.parent;
        // A screen-space canvas: its centre is the screen's, so the pointer finds the buttons.
        canvas.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        GameObject mainPanel = tabManager.panels[MainTab];
        var selection = canvas.gameObject.AddComponent<ArgonSelectionManager>();
        // On the tabs object, which stays active, so that the save list is read before the main
        // menu (a child of it) starts.
        var loadGame = tabManager.gameObject.AddComponent<ArgonLoadGame>();
        var newGamePanel = UI("NewGamePanel", tabManager.transform);
        var loadGamePanel = UI("LoadGamePanel", tabManager.transform);
        var howToPlayPanel = UI("HowToPlayPanel", tabManager.transform);
        tabManager.panels = new[] { mainPanel, newGamePanel, loadGamePanel, howToPlayPanel };

        var cutscene = UI("NewGameCutscene", canvas, false);
        cutscene.AddComponent<RawImage>();
        var movie = cutscene.AddComponent<ArgonCutscene>();
        movie.movie = EngineHost.Movie("intro", IntroMovieSeconds);
        movie.movie.audioClip = EngineHost.Clip("intro (audio)", IntroMovieSeconds);
        movie.levelToLoad = "level_select";

        // New game: the three modes, then a yes/no confirmation.
        var newGame = newGamePanel.AddComponent<ArgonNewGame>();
        var modes = UI("NewPanel", newGamePanel.transform);
        Label("Title", modes.transform, "New Game");
        ArgonSelectable[] modeButtons =
        {
            Button("Explorer", modes.transform, "Explorer", 1),
            Button("Nightmare", modes.transform, "Nightmare", 2),
            Button("Permadeath", modes.transform, "Permadeath", 3),
        };
        Column(modeButtons);
        var confirmNew = UI("ConfirmNewPanel", newGamePanel.transform);
        newGame.confirmInstructions = Label("ConfirmInstructions", confirmNew.transform, "");
        var yesNew = Button("Yes", confirmNew.transform, "Yes", 1);
        var noNew = Button("No", confirmNew.transform, "No", 1);
        Row(yesNew, noNew);
        newGame.newPanel = modes;
        newGame.confirmNewPanel = confirmNew;
        newGame.yesSelectable = yesNew;
        newGame.black = startup.black;
        newGame.selectionManager = selection;
        newGame.mainMusic = music;
        newGame.newGameCutscene = cutscene;
        newGame.defaultButton = modeButtons[0].gameObject;
        newGame.optionButtons = System.Array.ConvertAll(modeButtons, b => b.gameObject);
        for (int i = 0; i < modeButtons.Length; i++)
        {
            EngineHost.Wire(modeButtons[i].onClick, newGame, "SetOption", i);
            EngineHost.Wire(modeButtons[i].onCancel, tabManager, "ShowPanel", MainTab);
        }
        EngineHost.Wire(yesNew.onClick, newGame, "LaunchNewGame");
        EngineHost.Wire(noNew.onClick, newGame, "CancelNewGame");
        EngineHost.Wire(yesNew.onCancel, newGame, "CancelNewGame");
        EngineHost.Wire(noNew.onCancel, newGame, "CancelNewGame");

        // Load game: the save list with load, delete and back, then a delete confirmation.
        var loadMenu = UI("LoadGameMenu", loadGamePanel.transform);
        Label("Title", loadMenu.transform, "Load Game");
        var list = UI("SaveList", loadMenu.transform).AddComponent<ArgonScrollList>();
        list.content = UI("Content", list.transform).GetComponent<RectTransform>();
        list.itemPrefab = SaveRowPrefab();
        var load = Button("Load", loadMenu.transform, "Load", 7);
        var delete = Button("Delete", loadMenu.transform, "Delete", 7);
        var back = Button("Back", loadMenu.transform, "Back", 7);
        Row(load, delete, back);
        var confirmDelete = UI("ConfirmDeleteMenu", loadGamePanel.transform);
        Label("Question", confirmDelete.transform, "Delete this saved game?");
        var yesDelete = Button("Yes", confirmDelete.transform, "Yes", 1);
        var noDelete = Button("No", confirmDelete.transform, "No", 1);
        Row(yesDelete, noDelete);
        loadGame.selectionManager = selection;
        loadGame.loadGameMenu = loadMenu;
        loadGame.confirmDeleteMenu = confirmDelete;
        loadGame.loadDeleteButton = delete;
        loadGame.noDeleteButton = noDelete;
        loadGame.black = startup.black;
        loadGame.list = list;
        EngineHost.Wire(load.onClick, loadGame, "LaunchLoadGame");
        EngineHost.Wire(delete.onClick, loadGame, "ToggleConfirmDelete", true);
        EngineHost.Wire(back.onClick, tabManager, "ShowPanel", MainTab);
        foreach (ArgonSelectable s in new[] { load, delete, back }) EngineHost.Wire(s.onCancel, tabManager, "ShowPanel", MainTab);
        EngineHost.Wire(yesDelete.onClick, loadGame, "DeleteSelectedSaveGame");
        EngineHost.Wire(yesDelete.onClick, loadGame, "ToggleConfirmDelete", false);
        EngineHost.Wire(noDelete.onClick, loadGame, "ToggleConfirmDelete", false);
        foreach (ArgonSelectable s in new[] { yesDelete, noDelete }) EngineHost.Wire(s.onCancel, loadGame, "ToggleConfirmDelete", false);

        // How to play: slides that HowToPlayManager steps through.
        var howToPlay = howToPlayPanel.AddComponent<HowToPlayManager>();
        howToPlay.tabbledPanels = tabManager;
        howToPlay.panel = UI("Slides", howToPlayPanel.transform);
        howToPlay.panels = new GameObject[HowToPlaySlides.Length];
        for (int i = 0; i < HowToPlaySlides.Length; i++)
        {
            howToPlay.panels[i] = UI("Slide" + (i + 1), howToPlay.panel.transform);
            Label("Text", howToPlay.panels[i].transform, HowToPlaySlides[i]);
        }
        howToPlay.nextClip = EngineHost.Clip("sounds/ui/next", 0.3f);
        howToPlay.startTutorial = EngineHost.Clip("sounds/ui/start_tutorial", 0.5f);

        // The main menu, with the version and the player's greeting.
        var mainMenu = mainPanel.AddComponent<ArgonMainMenu>();
        var continueButton = Button("Continue", mainPanel.transform, "Continue", 1);
        var newButton = Button("NewGame", mainPanel.transform, "New Game", 2);
        var loadButton = Button("LoadGame", mainPanel.transform, "Load Game", 3);
        var howToPlayButton = Button("HowToPlay", mainPanel.transform, "How To Play", 4);
        var exitButton = Button("Exit", mainPanel.transform, "Exit", 5);
        Column(continueButton, newButton, loadButton, howToPlayButton, exitButton);
        mainMenu.selectionManager = selection;
        mainMenu.loadGame = loadGame;
        mainMenu.continueButton = continueButton;
        mainMenu.newButton = newButton;
        mainMenu.exitButton = exitButton;
        EngineHost.Wire(continueButton.onClick, loadGame, "ContinueLatestGame");
        EngineHost.Wire(newButton.onClick, tabManager, "ShowPanel", NewGameTab);
        EngineHost.Wire(newButton.onClick, selection, "SetCurrentSelection", modeButtons[0]);
        EngineHost.Wire(loadButton.onClick, tabManager, "ShowPanel", LoadGameTab);
        EngineHost.Wire(loadButton.onClick, selection, "SetCurrentSelection", load);
        EngineHost.Wire(howToPlayButton.onClick, tabManager, "ShowPanel", HowToPlayTab);
        EngineHost.Wire(exitButton.onClick, startup, "ExitApplication");
        var buildInfo = mainPanel.AddComponent<ArgonParty.MainMenu.BuildInfo>();
        buildInfo.versionText = Label("Version", mainPanel.transform, "");
        buildInfo.userText = Label("User", mainPanel.transform, "");
    }

    // A save-list row: a background, and the place, play time and start date of the saved game.
    static GameObject SaveRowPrefab()
    {
        return EngineHost.Prefab("SaveRow", row =>
        {
            row.AddComponent<RectTransform>();
            row.AddComponent<ArgonScrollListItem>();
            var ui = row.AddComponent<ArgonLoadItemUI>();
            ui.itemBackground = row.AddComponent<Image>();
            ui.locationText = Label("Location", row.transform, "");
            ui.hoursPlayedText = Label("HoursPlayed", row.transform, "");
            ui.dateStartedText = Label("DateStarted", row.transform, "");
        });
    }

    // A menu button on the given line below the panel's centre: its label, the selectable, and the label's pulse
    // while it is selected.
    static ArgonSelectable Button(string name, Transform parent, string text, int line)
    {
        var label = Label(name, parent, text);
        label.transform.localPosition = new Vector3(0f, -60f * line, 0f);
        label.rectTransform.sizeDelta = new Vector2(300f, 50f);
        var selectable = label.gameObject.AddComponent<ArgonSelectable>();
        label.gameObject.AddComponent<ArgonAnimateSelectableText>();
        return selectable;
    }

    // Links buttons top to bottom, wrapping at the ends.
    static void Column(params ArgonSelectable[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            ArgonSelectable next = buttons[(i + 1) % buttons.Length];
            buttons[i].down = next;
            next.up = buttons[i];
        }
    }

    // Places buttons side by side and links them left to right.
    static void Row(params ArgonSelectable[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            Transform t = buttons[i].transform;
            t.localPosition = new Vector3((i - (buttons.Length - 1) / 2f) * 320f, t.localPosition.y, 0f);
            if (i == 0) continue;
            buttons[i].left = buttons[i - 1];
            buttons[i - 1].right = buttons[i];
        }
    }
}
