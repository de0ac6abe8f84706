using UnityEngine;

public class GraphicsUI : MonoBehaviour
{
    [Header("Graphics UI Elements")]
    public ArgonScrollBar resolutionScrollbar;
    public ArgonScrollBar fovScrollbar;
    public ArgonScrollBar brightnessScrollbar;
    public ArgonScrollBar viewDistanceScrollbar;
    public ArgonToggleSelectableImage fullscreenCheckmark;
    public ArgonToggleSelectableImage oceanReflectionCheckmark;
    public ArgonToggleSelectableImage bloomCheckmark;    
    public ArgonToggleSelectableImage fpsCheckmark;
    public ArgonToggleSelectableImage fxaaCheckmark;
    public ArgonToggleSelectableImage vsyncCheckmark;

    private Resolution[] resolutions;
    private ArgonSettings settings;

	// Use this for initialization
	void Start ()
    {
        // FOV options run from 70 to 100 in steps of 5, which gives exactly 7 strings: "70", "75",
        // … "100".
        fovScrollbar.values = new string[7];
        for(int i = 0, fov = 70; fov <= 100; fov += 5, ++i)
        {
            fovScrollbar.values[i] = System.Convert.ToString(fov);
        }

        brightnessScrollbar.SetRangeZeroToHundred();
        viewDistanceScrollbar.SetRangeZeroToHundred();
        // The editor uses a fixed list with the current resolution first. Builds outside the
        // editor list every resolution the display reports.
        if (Application.isEditor)
        {
            Resolution[] resRecommended = new Resolution[5];
            resRecommended[0] = Screen.currentResolution;
            resRecommended[1].width = 640;
            resRecommended[1].height = 480;
            resRecommended[2].width = 1280;
            resRecommended[2].height = 720;
            resRecommended[3].width = 1920;
            resRecommended[3].height = 1080;
            resRecommended[4].width = 2000;
            resRecommended[4].height = 3000;
            resolutions = resRecommended;
        }
        else
        {
            resolutions = Screen.resolutions;
        }
        
        // Each label is "widthxheight", e.g. "1280x720". Slider index i corresponds to
        // resolutions[i].
        resolutionScrollbar.values = new string[resolutions.Length];
        for (int i = 0; i < resolutions.Length; ++i)
        {
            resolutionScrollbar.values[i] = resolutions[i].width.ToString() + "x" + resolutions[i].height.ToString();            
        }
		
        SetUIValuesBasedOnSettings();
	}

    private void SetUIValuesBasedOnSettings()
    {
        // Settings are assigned here, so ResetAll and the Apply methods depend on Start having
        // run.
        settings = ArgonSettings.instance;
        fullscreenCheckmark.SetState(Screen.fullScreen);
        oceanReflectionCheckmark.SetState(settings.GetOceanReflectionsSetting());
        bloomCheckmark.SetState(settings.GetBloomSetting());        
        fpsCheckmark.SetState(settings.GetFPSSetting());
        fxaaCheckmark.SetState(settings.GetFXAASetting());
        vsyncCheckmark.SetState(settings.GetVsync());
        
        // The stored FOV is converted to an int and matched as text. For example, 85.0 becomes
        // "85", which is index 3. A value off the 5-step grid, such as 83, matches nothing, and
        // the slider keeps its position.
        string fov = System.Convert.ToInt32(settings.GetFOVSetting()).ToString();
        for (int i = 0; i < fovScrollbar.values.Length; ++i)
        {
            if(fovScrollbar.values[i] == fov)
            {
                fovScrollbar.SetSliderValue(i);
                break;
            }
        }

        brightnessScrollbar.SetSliderValue(settings.GetBrightnessSetting());
        viewDistanceScrollbar.SetSliderValue(settings.GetViewDistanceSetting());

        // Matches against the window's width and height, not the display mode. If several entries
        // match, the last one is selected. If none match, the slider is left unchanged.
        Resolution windowSize = GetWindowSize();
        for(int i = 0; i < resolutions.Length; ++i)
        {
            if(resolutions[i].width == windowSize.width && resolutions[i].height == windowSize.height)
                resolutionScrollbar.SetSliderValue(i);
        }
    }

    Resolution GetWindowSize()
    {
        Resolution windowSize = new Resolution();
        windowSize.width = Screen.width;
        windowSize.height = Screen.height;
        return windowSize;
    }

    public void ResetAll()
    {
        // Restores default settings, then redraws every control from them.
        settings.ResetSettings();
        SetUIValuesBasedOnSettings();
    }

    public void ApplyScreenSettings()
    {
        // Applies resolution and fullscreen together, taking the resolution entry at the slider
        // index.
        Resolution res = resolutions[resolutionScrollbar.GetCurrentIndex()];        
        bool fs = fullscreenCheckmark.GetState();
        settings.SetScreenSettings(res, fs);
    }

    public void ApplyOceanReflections()
    {
        bool val = oceanReflectionCheckmark.GetState();
        // Also stores the flag in PlayerPrefs under "ocean_reflections" as 1 or 0.
        PlayerPrefs.SetInt("ocean_reflections", System.Convert.ToInt32(val));
        settings.SetOceanReflections(val);
    }

    public void ApplyBloom()
    {
        bool val = bloomCheckmark.GetState();
        settings.SetBloom(val);
    }

    public void ApplyFPS()
    {
        bool val = fpsCheckmark.GetState();
        settings.SetFPS(val);
    }

    public void ApplyFOV()
    {
        // FOV, brightness and view distance send the parsed slider text, not the slider index.
        float val = float.Parse(fovScrollbar.GetCurrentValue());
        settings.SetFOV(val);
    }

    public void ApplyBrightness()
    {
        int val = int.Parse(brightnessScrollbar.GetCurrentValue());
        settings.SetBrightness(val);
    }

    public void ApplyFXAA()
    {
        bool val = fxaaCheckmark.GetState();
        settings.SetFXAA(val);
    }

    public void ApplyViewDistance()
    {
        int val = int.Parse(viewDistanceScrollbar.GetCurrentValue());
        settings.SetViewDistance(val);
    }

    public void ApplyVSync()
    {
        settings.SetVsync(vsyncCheckmark.GetState());
    }
}
