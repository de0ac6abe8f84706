/*
 * On Awake the component becomes the shared instance. If no master_volume key exists, it first
 * writes the defaults, then applies the stored values. Only the master volume, vsync and the
 * screen resolution and mode change engine state; the other settings are only stored, for other
 * code to read through the getters. Booleans live in PlayerPrefs as the ints 1 and 0, through
 * GetBool and SetBool.
 */
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs. Defaults are written on the first run; each setter
/// stores its value and applies it where the engine keeps that state.
/// </summary>
public class ArgonSettings : MonoBehaviour
{
    public static ArgonSettings instance;

    [Header("Defaults")]
    public int defaultMasterVolume = 100;
    public int defaultMusicVolume = 80;
    public int defaultLookSensitivity = 50;
    public int defaultFOV = 85;
    public int defaultBrightness = 50;
    public int defaultViewDistance = 75;

    void Awake()
    {
        instance = this;
        // The master_volume key stands for the whole first-run check: if only that key is missing,
        // every setting is reset to its default.
        if (!PlayerPrefs.HasKey("master_volume"))
        {
            // ResetSettings already ends with SetAllSettings, so on a first run the settings are
            // applied twice.
            ResetSettings();
        }
        SetAllSettings();
    }

    /// <summary>
    /// Applies every stored setting.
    /// </summary>
    public void SetAllSettings()
    {
        SetMasterVolume(GetMasterVolumeSetting());
        SetMusicVolume(GetMusicVolumeSetting());
        SetVsync(GetVsync());
        Resolution res = new Resolution();
        // ResetSettings writes no screen keys, so on a first run the current Screen width, height
        // and fullScreen serve as fallbacks, and SetScreenSettings then stores them.
        res.width = PlayerPrefs.GetInt("screen_width", Screen.width);
        res.height = PlayerPrefs.GetInt("screen_height", Screen.height);
        SetScreenSettings(res, GetBool("fullscreen", Screen.fullScreen));
    }

    /// <summary>
    /// Writes the defaults over every setting and applies them.
    /// </summary>
    public void ResetSettings()
    {
        PlayerPrefs.SetInt("master_volume", defaultMasterVolume);
        PlayerPrefs.SetInt("music_volume", defaultMusicVolume);
        PlayerPrefs.SetInt("look_sensitivity", defaultLookSensitivity);
        SetBool("smooth_look", true);
        SetBool("invert_look", false);
        SetBool("ocean_reflections", true);
        SetBool("bloom", true);
        SetBool("show_fps", false);
        SetBool("fxaa", true);
        SetBool("vsync", true);
        PlayerPrefs.SetInt("field_of_view", defaultFOV);
        PlayerPrefs.SetInt("brightness", defaultBrightness);
        PlayerPrefs.SetInt("view_distance", defaultViewDistance);
        // Only ResetSettings calls Save; the other setters leave writing to disk to Unity, which
        // saves PlayerPrefs when the application quits.
        PlayerPrefs.Save();
        SetAllSettings();
    }

    public int GetMasterVolumeSetting() { return PlayerPrefs.GetInt("master_volume"); }
    public void SetMasterVolume(int volume)
    {
        PlayerPrefs.SetInt("master_volume", volume);
        // The stored value is on a 0 to 100 scale, so the default 100 gives 1.0 and 80 gives 0.8.
        AudioListener.volume = volume * 0.01f;
    }

    public int GetMusicVolumeSetting() { return PlayerPrefs.GetInt("music_volume"); }
    /// <summary>
    /// Only stored; nothing here changes audio for the music volume.
    /// </summary>
    public void SetMusicVolume(int volume) { PlayerPrefs.SetInt("music_volume", volume); }

    public int GetLookSensitivity() { return PlayerPrefs.GetInt("look_sensitivity"); }
    public void SetLookSensitivity(int sensitivity) { PlayerPrefs.SetInt("look_sensitivity", sensitivity); }

    public bool GetSmoothLookSetting() { return GetBool("smooth_look", true); }
    public void SetSmoothLook(bool on) { SetBool("smooth_look", on); }

    public bool GetInvertLookSetting() { return GetBool("invert_look", false); }
    public void SetInvertLook(bool on) { SetBool("invert_look", on); }

    public bool GetOceanReflectionsSetting() { return GetBool("ocean_reflections", true); }
    public void SetOceanReflections(bool on) { SetBool("ocean_reflections", on); }

    public bool GetBloomSetting() { return GetBool("bloom", true); }
    public void SetBloom(bool on) { SetBool("bloom", on); }

    public bool GetFPSSetting() { return GetBool("show_fps", false); }
    public void SetFPS(bool on) { SetBool("show_fps", on); }

    public bool GetFXAASetting() { return GetBool("fxaa", true); }
    public void SetFXAA(bool on) { SetBool("fxaa", on); }

    public bool GetVsync() { return GetBool("vsync", true); }
    public void SetVsync(bool on)
    {
        SetBool("vsync", on);
        // A vSyncCount of 1 waits for every vertical blank; 0 turns vsync off.
        QualitySettings.vSyncCount = on ? 1 : 0;
    }

    /// <summary>
    /// Unlike the volume and look getters, which return 0 for a missing key, these three fall back
    /// to the inspector defaults.
    /// </summary>
    public int GetFOVSetting() { return PlayerPrefs.GetInt("field_of_view", defaultFOV); }
    /// <summary>
    /// The float is rounded before it is stored, so 85.6 is saved as 86.
    /// </summary>
    public void SetFOV(float fov) { PlayerPrefs.SetInt("field_of_view", Mathf.RoundToInt(fov)); }

    public int GetBrightnessSetting() { return PlayerPrefs.GetInt("brightness", defaultBrightness); }
    public void SetBrightness(int brightness) { PlayerPrefs.SetInt("brightness", brightness); }

    public int GetViewDistanceSetting() { return PlayerPrefs.GetInt("view_distance", defaultViewDistance); }
    public void SetViewDistance(int distance) { PlayerPrefs.SetInt("view_distance", distance); }

    public void SetScreenSettings(Resolution res, bool fullscreen)
    {
        PlayerPrefs.SetInt("screen_width", res.width);
        PlayerPrefs.SetInt("screen_height", res.height);
        SetBool("fullscreen", fullscreen);
        Screen.SetResolution(res.width, res.height, fullscreen);
    }

    /// <summary>
    /// Any non-zero stored int reads as true.
    /// </summary>
    bool GetBool(string key, bool defaultValue) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
    void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
}
