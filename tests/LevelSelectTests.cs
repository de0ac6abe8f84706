using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The level select (GlobeManager) and the end of the game, driven by typed keys.
public class LevelSelectTests : GameTest
{
    static void Type(params string[] commands) { Program.Run(new StringReader(string.Join("\n", commands)), TextWriter.Null); }
    static string Text(string name) { return GameObject.Find(name).GetComponent<TMPro.TextMeshProUGUI>().text; }

    // The level select with a new game's save; the level scene itself is not built here.
    SaveLoad StartLevelSelect(System.Action<SaveLoad> change = null)
    {
        EngineHost.RegisterScene("level", () => { });
        EngineHost.LoadScene("level_select");
        SaveLoad.instance.CreateNewGameData();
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
        Assert.Equal(0, save.GetInt("current_level"));
        Assert.Equal(1, save.GetInt("current_level_biome"));
    }

    [Fact]
    public void ALoadedSaveDecidesWhatIsUnlocked()
    {
        SaveLoad save = StartLevelSelect(s => { s.SetInt("level_0", 0); s.SetInt("level_1", 1); s.SetInt("current_level", 1); });
        Assert.Equal("You are here", Text("LevelMessage"));
        Type("key LeftArrow");
        Assert.Equal("Done", Text("LevelMessage"));
        Type("key RightArrow", "key RightArrow", "key DownArrow");
        Assert.Equal("Locked", Text("LevelMessage"));
        Type("key Return", "wait 0.5");
        Assert.Equal("level_select", EngineHost.currentScene);
        EngineHost.LoadScene("level_select");
        Type("wait 0.1", "key Return", "wait 0.5");
        Assert.Equal(2, save.GetInt("current_level_biome"));
        Assert.Equal("level", EngineHost.currentScene);
    }

    [Fact]
    public void APassedLevelUnlocksTheLevelsAfterItOnce()
    {
        SaveLoad save = StartLevelSelect(s => { s.SetInt("current_level", 1); s.SetInt("level_1", 1); s.SetInt("seconds_played", 90); });
        Assert.Equal(0, save.GetInt("level_1"));
        Assert.Equal(1, save.GetInt("level_2"));
        Assert.True(save.GetInt("level_9") == 1, "the side quest after world 2");
        Assert.Equal(0, save.GetInt("level_passed"));
        Assert.True(File.Exists(save.GetString("file_path")));
    }

    [Fact]
    public void TheEndShowsTheStoryTheTotalsAndReturnsToTheTitle()
    {
        // The save comes along from the level, as the menus' SaveLoad outlives scene loads.
        SaveLoad save = new GameObject("SaveLoad").AddComponent<SaveLoad>();
        save.CreateNewGameData();
        EngineHost.LoadScene("end_cutscene");
        save.SetInt("RUBY_COLLECTED_TOTAL", 2);
        save.SetInt("SPIRIT_DUST_COLLECTED_TOTAL", 3);
        save.SetInt("ENEMY_COLLECTED_TOTAL", 4);
        save.SetInt("SECONDS_TOTAL", 3725);
        Type("wait 1");
        Assert.Contains(EngineHost.Describe(), l => l.Contains("The End 1 of 3"));
        Type("key Return", "key Return", "key Return", "wait 6");
        Assert.Contains(EngineHost.Describe(), l => l.Contains("\"Spirit Dust\"") );
        Assert.Contains(EngineHost.Describe(), l => l.Contains("\"x3\""));
        Assert.Equal("Total Time: 01h:02m:05s", Text("TotalTime"));
        int score = 100 * (RI.DUST_FROM_GEM * 2 + 3) + 200 * 4;
        Assert.Equal("Final Score: " + string.Format("{0:n0}", score), Text("FinalScore"));
        Type("key Return", "wait 0.5");
        Assert.Equal("startup", EngineHost.currentScene);
    }
}
