/*
 * Drives the splash and startup scenes with timed waits and key presses, then checks fade alphas
 * and which scene is current. Program.Run is fed newline-separated wait and key commands, and
 * Program.Wait advances time directly, so each assertion sees the state between those steps. Turns
 * reduces a sampled alpha series to its start, its turning points and its end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartupTests : GameTest
{
    [Fact]
    public void TheSplashImageFadesInAndOnlyAKeyAfterItsMinTimeSkipsItIntoTheTitle()
    {
        EngineHost.LoadScene("splash");
        var splash = Find<Splash>();
        Program.Run(new System.IO.StringReader("wait 1\nkey Return\nwait 0.5"), System.IO.TextWriter.Null);
        // Return at 1 second leaves the scene on splash, and an alpha between 0.6 and 0.9 shows
        // the fade is still running.
        Assert.InRange(splash.mySplash.color.a, 0.6f, 0.9f);
        Assert.Equal("splash", EngineHost.currentScene);
        // Return pressed after another second now loads startup.
        Program.Run(new System.IO.StringReader("wait 1\nkey Return"), System.IO.TextWriter.Null);
        Assert.Equal("startup", EngineHost.currentScene);

        // unskipped, it fades out and loads the title after its fadeTime
        EngineHost.LoadScene("splash");
        // At 9.8 seconds the image has faded back near 0 but the scene is unchanged, and 0.4
        // seconds more passes the point where startup loads.
        Program.Wait(9.8f);
        Assert.Equal("splash", EngineHost.currentScene);
        Assert.InRange(Find<Splash>().mySplash.color.a, -0.1f, 0.1f);
        Program.Wait(0.4f);
        Assert.Equal("startup", EngineHost.currentScene);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void SplashFadesInOutThenIntoTheMenu()
    {
        EngineHost.LoadScene("startup");
        var startup = Find<ArgonStartup>();
        var alphas = new List<float>();
        // Samples 600 frames, recording alpha only when it changes, so held values add no flat
        // runs that Turns would read as falling.
        for (int i = 0; i < 60 * 10; i++)
        {
            Program.Wait(Program.FrameTime);
            if (alphas.Count == 0 || alphas[alphas.Count - 1] != startup.black.alpha) alphas.Add(startup.black.alpha);
        }
        // 1 -> 0 (splash shown), -> 1 (splash hidden), -> 0 (menu)
        Assert.Equal(new[] { 1f, 0f, 1f, 0f }, Turns(alphas));
        Assert.False(startup.splashScreen.activeSelf);
        Assert.True(startup.tabManager.enabled);
        Assert.True(startup.tabManager.panels[0].activeInHierarchy);
        Assert.Contains(EngineHost.Describe(), l => l.Contains("Black [alpha 0.00]"));
    }

    [Fact]
    public void SkippingTheSplashGoesStraightToTheLastFade()
    {
        EngineHost.LoadScene("startup");
        var startup = Find<ArgonStartup>();
        // Set before any wait, so within 0.4 seconds the menu panel is active while black is still
        // fully opaque.
        startup.skipSplashScreen = true;
        Program.Wait(0.4f);
        Assert.False(startup.splashScreen.activeSelf);
        Assert.True(startup.tabManager.panels[0].activeInHierarchy);
        Assert.Equal(1f, startup.black.alpha);
        Program.Wait(5.5f);
        Assert.Equal(0f, startup.black.alpha);
    }

    /// <summary>
    /// Keeps the first value, each value where the direction flips, and the last. Equal neighbours
    /// count as falling, and an empty list throws at values[0]. For example, 1, 0.5, 0, 0.5, 1, 0
    /// gives 1, 0, 1, 0.
    /// </summary>
    static float[] Turns(List<float> values)
    {
        var turns = new List<float> { values[0] };
        int dir = 0;
        for (int i = 1; i < values.Count; i++)
        {
            int d = values[i] > values[i - 1] ? 1 : -1;
            if (dir != 0 && d != dir) turns.Add(values[i - 1]);
            dir = d;
        }
        turns.Add(values[values.Count - 1]);
        return turns.ToArray();
    }
}
