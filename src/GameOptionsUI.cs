/*
 * Binds the volume, look-sensitivity, smoothing and invert-look controls to ArgonSettings. Start
 * fills each control from the stored setting, and each Apply method, called from the UI, pushes
 * one control's current state back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class GameOptionsUI : MonoBehaviour
{
    [Header("UI Elements")]
    public ArgonScrollBar masterVolumeScrollbar;
    public ArgonScrollBar musicVolumeScrollbar;
    public ArgonScrollBar lookSensitivityScrollbar;
    public ArgonToggleSelectableImage smoothCheckmark;
    public ArgonToggleSelectableImage invertCheckmark;

    private ArgonSettings settings;

	// Use this for initialization
	void Start ()
    {
        // Settings are read here, so an Apply call before Start would find settings unassigned.
        Initialize();
	}
	
    private void Initialize()
    {
        settings = ArgonSettings.instance;

        // Both volume sliders and the sensitivity slider use a zero-to-hundred range. Their slider
        // index, not their text, is what reaches the settings.
        masterVolumeScrollbar.SetRangeZeroToHundred();
        musicVolumeScrollbar.SetRangeZeroToHundred();

        masterVolumeScrollbar.SetSliderValue(settings.GetMasterVolumeSetting());
        musicVolumeScrollbar.SetSliderValue(settings.GetMusicVolumeSetting());

        lookSensitivityScrollbar.SetRangeZeroToHundred();
        lookSensitivityScrollbar.SetSliderValue(settings.GetLookSensitivity());

        smoothCheckmark.SetState(settings.GetSmoothLookSetting());
        invertCheckmark.SetState(settings.GetInvertLookSetting());
    }

    public void ApplyMasterVolume()
    {
        int index = masterVolumeScrollbar.GetCurrentIndex();
        settings.SetMasterVolume(index);
    }

    public void ApplyMusicVolume()
    {
        int index = musicVolumeScrollbar.GetCurrentIndex();
        settings.SetMusicVolume(index);
    }

    public void ApplyLookSensitivity()
    {
        settings.SetLookSensitivity(lookSensitivityScrollbar.GetCurrentIndex());
    }

    public void ApplyLookSmooth()
    {
        settings.SetSmoothLook(smoothCheckmark.GetState());
    }

    public void ApplyInvertLook()
    {
        settings.SetInvertLook(invertCheckmark.GetState());
    }
}
