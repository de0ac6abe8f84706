/*
 * Starts the level select on a fresh new-game save, optionally edited before any game time passes.
 * Typed arrows and Return then check which levels show as locked, done or current, and that only
 * unlocked ones load the level scene. A last check covers how a passed level rewrites the save.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The level select (GlobeManager), driven by typed keys.
public class LevelSelectTests : GameTest
{
    static string Text(string name) { return GameObject.Find(name).GetComponent<TMPro.TextMeshProUGUI>().text; }

    // The level select with a new game's save; the level scene itself is not built here.
    SaveLoad StartLevelSelect(System.Action<SaveLoad> change = null)
    {
        // An empty builder for the level scene lets a test see that a level was entered through
        // currentScene, without building one.
        EngineHost.RegisterScene("level", () => { });
        EngineHost.LoadScene("level_select");
        SaveLoad.instance.CreateNewGameData();
        // Edits go in after the new-game data is made and before the 0.1 s wait, so the scene runs
        // on the edited values.
        change?.Invoke(SaveLoad.instance);
        Type("wait 0.1");
        return SaveLoad.instance;
    }

    [Fact]
    public void OnlyUnlockedLevelsStart()
    {
        SaveLoad save = StartLevelSelect();
        Assert.Equal("Florid Vale", Text("LevelName"));
        Type("key RightArrow");
        Assert.Equal("Florid Peaks", Text("LevelName"));
        Assert.Equal("Locked", Text("LevelMessage"));
        Type("key Return", "wait 0.5");
        Assert.Equal("level_select", EngineHost.currentScene);
        Type("key LeftArrow", "key Return", "wait 0.5");
        Assert.Equal("level", EngineHost.currentScene);
        // Entering the first level (Florid Vale) is expected to record level 0 and biome 1.
        Assert.Equal(0, save.GetInt("current_level"));
        Assert.Equal(1, save.GetInt("current_level_biome"));
    }

    [Fact]
    public void ALoadedSaveDecidesWhatIsUnlocked()
    {
        // level_0 at 0 and level_1 at 1, with current_level 1: the selection starts on the second
        // level, shown as current, and the level to its left shows as done.
        SaveLoad save = StartLevelSelect(s => { s.SetInt("level_0", 0); s.SetInt("level_1", 1); s.SetInt("current_level", 1); });
        Assert.Equal("You are here", Text("LevelMessage"));
        Type("key LeftArrow");
        Assert.Equal("Done", Text("LevelMessage"));
        Type("key RightArrow", "key RightArrow", "key DownArrow");
        Assert.Equal("Locked", Text("LevelMessage"));
        Type("key Return", "wait 0.5");
        Assert.Equal("level_select", EngineHost.currentScene);
        // Reloading the scene puts the selection back on the current level, so Return enters it
        // and records its biome, 2.
        EngineHost.LoadScene("level_select");
        Type("wait 0.1", "key Return", "wait 0.5");
        Assert.Equal(2, save.GetInt("current_level_biome"));
        Assert.Equal("level", EngineHost.currentScene);
    }

    [Fact]
    public void APassedLevelUnlocksTheLevelsAfterItOnce()
    {
        SaveLoad save = StartLevelSelect(s => { s.SetInt("current_level", 1); s.SetInt("level_1", 1); s.SetInt("seconds_played", 90); });
        // After the short wait, level_1 reads 0 and level_2 and level_9 read 1. level_passed is
        // back at 0, so the unlock is not repeated, and the save has been written to its file.
        Assert.Equal(0, save.GetInt("level_1"));
        Assert.Equal(1, save.GetInt("level_2"));
        Assert.True(save.GetInt("level_9") == 1, "the side quest after world 2");
        Assert.Equal(0, save.GetInt("level_passed"));
        Assert.True(File.Exists(save.GetString("file_path")));
    }
}
