using Steamworks;
using UnityEngine;
using Xunit;

public class SteamTests : GameTest
{
    [Fact]
    public void StatsCountOnlyAfterSteamDeliversThemThenUnlockAndStore()
    {
        SteamAchievements steam = null;
        EngineHost.Build(() => steam = new GameObject("Steam").AddComponent<SteamAchievements>());
        // Added before Steam's stats arrive: Steam's value replaces it.
        steam.AddToStat(SteamStatID.FOOD_EATEN, 20);
        EngineHost.Step(1f / 60f);
        EngineHost.Step(1f / 60f);
        Assert.True(SteamUserStats.GetStat("FOOD_EATEN", out int eaten));
        Assert.Equal(0, eaten);
        Assert.True(SteamUserStats.GetAchievement("FORAGER", out bool forager));
        Assert.False(forager);

        steam.AddToStat(SteamStatID.FOOD_EATEN, 20);
        EngineHost.Step(1f / 60f);
        SteamUserStats.GetStat("FOOD_EATEN", out eaten);
        SteamUserStats.GetAchievement("FORAGER", out forager);
        Assert.Equal(20, eaten);
        Assert.True(forager);
        SteamUserStats.GetAchievement("MASTER_FORAGER", out bool master);
        Assert.False(master);
    }
}
