/*
 * Drives the startup scene's menus as a player would: each test loads the scene, types keys and
 * waits through Type, and reads the current selection from the scene description. Saves are
 * written straight through SaveLoad before the scene loads, so Continue and Load Game find them on
 * disk. Each test then checks the files, the SaveLoad values or the scene it ends in, and most
 * also check that no exception was recorded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The title menus driven by typed keys through the startup scene: Return confirms, Escape cancels,
/// the arrows move the selection.
public class MenuTests : GameTest
{
    /// <summary>
    /// Typed right after each load of the startup scene, so the menu is up before the first key
    /// arrives.
    /// </summary>
    const string AfterSplash = "wait 9";

    /// <summary>
    /// Returns null when no described line starts with "selected: ", which makes the equality
    /// checks fail instead of throwing.
    /// </summary>
    static string Selected() { return Scenes.Describe().FirstOrDefault(l => l.StartsWith("selected: ")); }

    /// <summary>
    /// GameObject.Find only finds active objects, so this throws if the named button is hidden or
    /// absent.
    /// </summary>
    static ArgonSelectable Button(string name) { return GameObject.Find(name).GetComponent<ArgonSelectable>(); }

    // A saved game as a new game writes it, with a chosen file name and biome.
    string Save(string fileName, int biome, int secondsPlayed, int lastOpened = 1)
    {
        // A SaveLoad is added only when none exists yet, so several calls in one test reuse the
        // same one.
        if (SaveLoad.instance == null) new GameObject("SaveLoad").AddComponent<SaveLoad>();
        // The chosen values are set after the new game's data is created, so they are what
        // SaveCurrentGame writes.
        SaveLoad.instance.CreateNewGameData();
        string path = Path.Combine(Application.persistentDataPath, fileName);
        SaveLoad.instance.SetString("file_path", path);
        SaveLoad.instance.SetInt("current_level_biome", biome);
        SaveLoad.instance.SetInt("seconds_played_total", secondsPlayed);
        SaveLoad.instance.SetInt("last_opened", lastOpened);
        SaveLoad.instance.SaveCurrentGame();
        return path;
    }

    [Fact]
    public void ContinueShowsOnlyWithASaveAndTheLinksFollowIt()
    {
        EngineHost.LoadScene("startup");
        Type(AfterSplash);
        Assert.Null(GameObject.Find("Continue"));
        Assert.Equal("selected: NewGame", Selected());
        // Exit above NewGame shows that moving up wraps from the top entry to the bottom one.
        Assert.Same(Button("Exit"), Button("NewGame").up);
        // A label that only changes colour gets its own colour back once it is left.
        var label = GameObject.Find("NewGame").GetComponent<ArgonAnimateSelectableText>();
        // With the pulse off, the label only changes colour, and that colour must come back once
        // the selection moves away.
        label.pulseTextOnSelect = false;
        Type("key UpArrow", "wait 1");
        Assert.Equal("selected: Exit", Selected());
        Assert.Equal(label.origColor, label.GetComponent<TMPro.TextMeshProUGUI>().color);

        // last_opened is 100, 200 and 50 in the order written, so Continue must pick the second
        // save, neither the first nor the last written.
        Save("older.securesave", 1, 60, 100);
        string latest = Save("latest.securesave", 2, 60, 200);
        Save("oldest.securesave", 3, 60, 50);
        EngineHost.LoadScene("startup");
        Type(AfterSplash);
        Assert.Equal("selected: Continue", Selected());
        // Continue now sits first, between Exit and NewGame in the wrap.
        Assert.Same(Button("Continue"), Button("NewGame").up);
        Assert.Same(Button("Continue"), Button("Exit").down);
        // Down moves from Continue to NewGame and Return opens its panel, where Explorer is
        // selected; Escape must bring back the main panel with Continue selected.
        Type("key DownArrow", "key Return");
        Assert.Equal("selected: Explorer", Selected());
        Type("key Escape");
        Assert.True(GameObject.Find("MainPanel").activeInHierarchy);
        Assert.Equal("selected: Continue", Selected());

        // Continue goes on with the save opened last.
        Type("key Return", "wait 1");
        Assert.Equal(latest, SaveLoad.instance.GetString("file_path"));
        Assert.Equal("level_select", EngineHost.currentScene);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void NewGameWritesTheSaveThenPlaysTheCutsceneIntoLevelSelect()
    {
        EngineHost.LoadScene("startup");
        // Return on NewGame opens the mode choice, Down moves one entry and Return picks it, which
        // opens the confirmation for Nightmare.
        Type(AfterSplash, "key Return", "key DownArrow", "key Return");
        Assert.Contains(Scenes.Describe(), l => l == "selected: Yes");
        Assert.Equal("Start new Nightmare game?", GameObject.Find("ConfirmInstructions").GetComponent<TMPro.TextMeshProUGUI>().text);
        Type("key Return");

        // The data folder holds exactly one file after confirming, the new save.
        string file = Assert.Single(Directory.GetFiles(dataPath));
        Assert.EndsWith(".securesave", file);
        var save = new SaveGame();
        SaveLoad.instance.LoadFileIntoSaveGame(file, save);
        Assert.Equal(200, save.ints["MANA"]);
        Assert.Equal(1, save.ints["level_0"]);
        Assert.Equal(0, save.ints["level_1"]);
        Assert.Equal(1, save.ints["spark_shot_level"]);
        Assert.Equal(1, save.ints["nightmare_mode"]);
        // A sum of zero means both the explorer and hardcore flags are off.
        Assert.Equal(0, save.ints["explorer_mode"] + save.ints["hardcore_mode"]);
        Assert.Equal(1, save.ints["NIGHTMARE"]);
        Assert.True(GameObject.Find("NewGameCutscene").activeInHierarchy);

        // Return pauses the movie with its sound, and plays both on again
        var cutscene = GameObject.Find("NewGameCutscene").GetComponent<ArgonCutscene>();
        // The first Return pauses the movie and its sound, the second plays both again.
        Type("wait 1", "key Return", "wait 1");
        Assert.False(cutscene.movie.isPlaying || cutscene.source.isPlaying);
        Type("key Return", "wait 0.1");
        Assert.True(cutscene.movie.isPlaying && cutscene.source.isPlaying);

        // About 30 seconds after confirming, the game is still in startup; two seconds later it is
        // in level_select.
        Type("wait 28");
        Assert.Equal("startup", EngineHost.currentScene);
        Type("wait 2");
        Assert.Equal("level_select", EngineHost.currentScene);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void LoadGameListsLoadsAndDeletesSaves()
    {
        // 3 * 3600 + 5 * 60 = 11100 seconds shows as 03h:05m; 90 seconds shows as 00h:01m, the
        // leftover half minute dropped.
        string first = Save("first.securesave", 2, 3 * 3600 + 5 * 60);
        string second = Save("second.securesave", 4, 90);
        File.WriteAllText(Path.Combine(dataPath, "notes.txt"), "not a save");
        // An empty .securesave does not read as a save and gets no row; notes.txt gets no row and
        // is not deleted.
        File.WriteAllText(Path.Combine(dataPath, "broken.securesave"), "");
        EngineHost.LoadScene("startup");
        Type(AfterSplash, "key DownArrow", "key DownArrow", "key Return");

        // Other files are left alone; a save that does not read is left out.
        Assert.True(File.Exists(Path.Combine(dataPath, "notes.txt")));
        var loadGame = Object.FindObjectOfType<ArgonLoadGame>();
        var rows = Object.FindObjectsOfType<ArgonLoadItemUI>();
        Assert.Equal(2, rows.Length);
        var shown = rows.Select(r => r.locationText.text + " " + r.hoursPlayedText.text).OrderBy(s => s).ToArray();
        Assert.Equal(new[] { "Florid Peaks 03h:05m", "Golden Waste 00h:01m" }, shown);

        // The second row is loaded into SaveLoad, then the level select follows.
        Type("key DownArrow", "key Return");
        // The second row may hold either save, so the expected biome is chosen by which path was
        // loaded.
        string chosen = loadGame.files[1].FullName;
        Assert.Equal(chosen, SaveLoad.instance.GetString("file_path"));
        Assert.Equal(chosen == first ? 2 : 4, SaveLoad.instance.GetInt("current_level_biome"));
        Type("wait 1");
        Assert.Equal("level_select", EngineHost.currentScene);

        // Delete asks first; "No" is selected, "Yes" deletes the selected save.
        Type("scene startup", AfterSplash, "key DownArrow", "key DownArrow", "key Return", "key RightArrow", "key Return");
        Assert.Equal("selected: No", Selected());
        string doomed = Object.FindObjectOfType<ArgonLoadGame>().files[0].FullName;
        // LeftArrow moves to Yes, which deletes the first listed file and leaves one row.
        Type("key LeftArrow", "key Return");
        Assert.False(File.Exists(doomed));
        Assert.Single(Object.FindObjectsOfType<ArgonLoadItemUI>());
        Assert.Equal("selected: Delete", Selected());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void HowToPlayStepsThroughItsSlidesBackToTheMenu()
    {
        EngineHost.LoadScene("startup");
        Type(AfterSplash, "key UpArrow", "key UpArrow", "key Return");
        var seen = new List<string>();
        // Each Return shows the next slide; after the last one the menu comes back.
        for (int i = 0; i < Scenes.HowToPlaySlides.Length; i++)
        {
            seen.Add(Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Single(t => t.name == "Text").text);
            Type("key Return");
        }
        Assert.Equal(Scenes.HowToPlaySlides, seen);
        Assert.True(GameObject.Find("MainPanel").activeInHierarchy);
        Assert.Equal("selected: NewGame", Selected());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        EngineHost.LoadScene("startup");
        Type(AfterSplash, "key UpArrow", "key Return", "screen");
        Assert.True(EngineHost.quitRequested);
    }

    [Fact]
    public void ASavedGameReadsBackWithTheSameValues()
    {
        string path = Save("trip.securesave", 3, 42);
        // A negative seed checks that the sign survives the write and read.
        SaveLoad.instance.SetInt("seed", -123456789);
        SaveLoad.instance.SetString("start_date", "2020/01/02");
        SaveLoad.instance.SaveCurrentGame();

        var save = new SaveGame();
        SaveLoad.instance.LoadFileIntoSaveGame(path, save);
        // Fixed counts: any key added to or dropped from a new game changes them.
        Assert.Equal(114, save.ints.Count);
        Assert.Equal(3, save.strings.Count);
        foreach (var kv in save.ints) Assert.Equal(SaveLoad.instance.GetInt(kv.Key), kv.Value);
        foreach (var kv in save.strings) Assert.Equal(SaveLoad.instance.GetString(kv.Key), kv.Value);
        Assert.Equal(-123456789, save.ints["seed"]);

        // A file that is not a save reads as an empty game.
        string bad = Path.Combine(dataPath, "bad.securesave");
        File.WriteAllText(bad, "not a save");
        // The same SaveGame is reused, so an empty result shows that a failed read clears the
        // earlier values.
        SaveLoad.instance.LoadFileIntoSaveGame(bad, save);
        Assert.Empty(save.ints);
    }
}
