/*
 * Opens each options page of the title scene with typed keys, changes its settings, then restarts
 * the program over the same data folder. After the restart, the values must come back from
 * PlayerPrefs into the engine, ArgonSettings and the page's controls. The controls check remaps
 * Jump, proves the new key by pressing it through InputControl, then resets all bindings.
 */
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

/// The options pages of the title scene driven by typed keys; a restart keeps what they set.
public class OptionsTests : GameTest
{

    /// <summary>
    /// Builds the same typed command repeated, to be passed to Type as one sequence.
    /// </summary>
    static string[] Repeat(string command, int times) { return Enumerable.Repeat(command, times).ToArray(); }

    static T On<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    // The title scene after the splash, with the options page at the given line of the options menu open.
    void OpenOptionsPage(int line)
    {
        EngineHost.LoadScene("startup");
        Type("wait 9");
        Find<ArgonSelectionManager>().SetCurrentSelection(On<ArgonSelectable>("Options"));
        Type("key Return");
        Type(Repeat("key DownArrow", line));
        Type("key Return");
    }

    // The program ends (PlayerPrefs written to the data folder) and starts again with the same folder
    // and the display, vsync and volume that a fresh start has.
    void Restart(int line)
    {
        // Without the resets after Shutdown, engine values left from before it would pass the
        // checks below even if nothing was loaded back.
        Program.Shutdown();
        EngineHost.dataPath = dataPath;
        Screen.SetResolution(1280, 720, true);
        QualitySettings.vSyncCount = 1;
        AudioListener.volume = 1f;
        // Scenes are registered again before the startup scene loads.
        Scenes.RegisterAll();
        OpenOptionsPage(line);
    }

    [Fact]
    public void GraphicsOptionsAreAppliedAndKeptAfterARestart()
    {
        OpenOptionsPage(1);
        // Resolution up, fullscreen off, FOV up, brightness and view distance down, then each
        // checkbox flipped.
        Type("key RightArrow", "key DownArrow", "key Return", "key DownArrow", "key RightArrow", "key DownArrow", "key LeftArrow",
            "key DownArrow", "key LeftArrow");
        // Five Down and Return pairs flip five checkboxes: vsync goes from 1 to 0, ocean
        // reflections and bloom go off, the FPS display goes on and FXAA goes off.
        for (int i = 0; i < 5; i++) Type("key DownArrow", "key Return");
        // One Right step on Resolution moves from 1280x720 to 1600x900.
        Assert.Equal(new[] { 1600, 900 }, new[] { Screen.width, Screen.height });
        Assert.False(Screen.fullScreen);
        Assert.Equal(0, QualitySettings.vSyncCount);

        Restart(1);
        Assert.Equal(new[] { 1600, 900 }, new[] { Screen.width, Screen.height });
        Assert.False(Screen.fullScreen);
        Assert.Equal(0, QualitySettings.vSyncCount);
        ArgonSettings settings = ArgonSettings.instance;
        // Field of view goes from its default 85 (shown after Reset All) to 90 with one Right
        // step.
        Assert.Equal(90, PlayerPrefs.GetInt("field_of_view"));
        // One Left step each gives brightness 49 and view distance 74.
        Assert.Equal(new[] { 49, 74 }, new[] { settings.GetBrightnessSetting(), settings.GetViewDistanceSetting() });
        Assert.Equal(0, PlayerPrefs.GetInt("ocean_reflections"));
        Assert.Equal(new[] { false, true, false }, new[] { settings.GetBloomSetting(), settings.GetFPSSetting(), settings.GetFXAASetting() });
        Assert.Equal("1600x900", On<ArgonScrollBar>("Resolution").GetCurrentValue());
        Assert.Equal("90", On<ArgonScrollBar>("FieldOfView").GetCurrentValue());
        Assert.False(On<ArgonToggleSelectableImage>("Fullscreen").GetState());

        // Reset All: the defaults, applied and shown.
        Type("key UpArrow", "key Return");
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal("85", On<ArgonScrollBar>("FieldOfView").GetCurrentValue());
        Assert.True(On<ArgonToggleSelectableImage>("OceanReflections").GetState());
    }

    [Fact]
    public void GameOptionsAreKeptAfterARestart()
    {
        OpenOptionsPage(0);
        // Ten Left steps on the first row take master volume to 90, which AudioListener.volume
        // reads as 0.9.
        Type(Repeat("key LeftArrow", 10));
        Type("key DownArrow");
        // Three Right steps on music volume give 83; the five Left steps below give look
        // sensitivity 45.
        Type(Repeat("key RightArrow", 3));
        Type("key DownArrow");
        Type(Repeat("key LeftArrow", 5));
        // Two Down and Return pairs turn smooth look off and invert look on.
        Type("key DownArrow", "key Return", "key DownArrow", "key Return");
        Assert.Equal(0.9f, AudioListener.volume, 3);

        Restart(0);
        Assert.Equal(0.9f, AudioListener.volume, 3);
        Assert.Equal(83, PlayerPrefs.GetInt("music_volume"));
        ArgonSettings settings = ArgonSettings.instance;
        Assert.Equal(45, settings.GetLookSensitivity());
        Assert.False(settings.GetSmoothLookSetting());
        Assert.True(settings.GetInvertLookSetting());
        Assert.Equal(new[] { 90, 83, 45 }, new[] { "MasterVolume", "MusicVolume", "LookSensitivity" }.Select(n => On<ArgonScrollBar>(n).GetCurrentIndex()));
        Assert.False(On<ArgonToggleSelectableImage>("SmoothLook").GetState());
        Assert.True(On<ArgonToggleSelectableImage>("InvertLook").GetState());
    }

    /// <summary>
    /// Finds the control row whose action text matches; First throws when no row does.
    /// </summary>
    static ArgonControlListItem Row(string action)
    {
        return Find<ControlsUI>().actionList.GetItems().Select(i => i.GetComponent<ArgonControlListItem>()).First(r => r.actionText.text == action);
    }

    static void Press(KeyCode key, bool down) { EngineHost.SetKey(key, down); EngineHost.Step(Program.FrameTime); }

    /// <summary>
    /// The key is pressed for one frame and read in that frame, then released, so the next check
    /// starts with it up.
    /// </summary>
    static bool JumpsOn(KeyCode key)
    {
        Press(key, true);
        bool jumped = InputControl.instance.jumpPress;
        Press(key, false);
        return jumped;
    }

    [Fact]
    public void ARemappedKeyDrivesItsActionAfterARestartUntilTheReset()
    {
        OpenOptionsPage(2);
        // The controls page lists 24 actions.
        Assert.Equal(24, Find<ControlsUI>().actionList.GetItems().Count);
        Assert.Equal("Space", Row("Jump").keyText.text);
        // Six Down steps reach the Jump row; Return starts listening, and the next key pressed, J,
        // becomes its binding.
        Type(Repeat("key DownArrow", 6));
        Type("key Return");
        Assert.Equal("Press Any Key For: Jump", Find<ControlsUI>().pressAnyKeyInstructions.text);
        Type("key J");
        Assert.Equal("J", Row("Jump").keyText.text);
        Assert.True(JumpsOn(KeyCode.J));
        // Space no longer jumps, so the new key replaces the old one rather than adding to it.
        Assert.False(JumpsOn(KeyCode.Space));

        Restart(2);
        Assert.Equal("J", Row("Jump").keyText.text);
        Assert.True(JumpsOn(KeyCode.J));
        Assert.False(JumpsOn(KeyCode.Space));

        // Reset, confirmed with Yes.
        Type("key RightArrow", "key Return", "key UpArrow", "key Return");
        Assert.Equal("Space", Row("Jump").keyText.text);
        Assert.True(JumpsOn(KeyCode.Space));
        Assert.False(JumpsOn(KeyCode.J));
    }
}
