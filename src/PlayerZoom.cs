/*
 * Runs a hold-to-zoom each frame. UpdateZoomState turns the held input into the zoomed flag.
 * AnimateFOV then eases the main camera's field of view toward zoomFOV or defaultFOV, lowers mouse
 * sensitivity while zoomed, and plays a clip on each change. wasZoomed keeps the previous frame's
 * state so that the clips play only on transitions.
 */
using UnityEngine;
using Rewired;

public class PlayerZoom : MonoBehaviour
{
    [Header("Other Components")]
    public FPSPlayer player;
    public WandManager wandManager;
    public SmoothMouseLook smoothMouse;
    Camera mainCamera;
	
	InputControl input;
    
    [Header("Audio")]
    public AudioClip zoomInClip;
    public AudioClip zoomOutClip;
    AudioSource source;
    
    [Header("Zoom Settings")]
    public float zoomMouseSensitivity = 0.5f;

    public float defaultFOV = 85;
    public float zoomFOV = 45;
	
    [HideInInspector]
    public bool zoomed;
    bool wasZoomed;
    
    float zoomVolume = 0.5f;
    
    float fovVel;

	void Awake()
	{
		input = InputControl.instance;
	}

    void Start()
    {
        // The AudioSource is added at runtime and set fully 2D with spatialBlend 0, so the clips
        // play at the same volume wherever the player is.
        source = gameObject.AddComponent<AudioSource>();
        source.loop = false;
        source.spatialBlend = 0;
        // With no saved setting, the inspector's default is kept.
        defaultFOV = PlayerPrefs.GetInt("field_of_view", (int)defaultFOV);
        mainCamera = Camera.main;
        
    }
    
    void Update()
    {
        UpdateZoomState();
        AnimateFOV();
    }
    
    void UpdateZoomState()
	{
        // Zoom is dropped while the wand is hidden, even if the button is held.
        if (input.zoomHold && !wandManager.doHideWand)
        {
            zoomed = true;
        }
        else
        {
            zoomed = false;
        }
    }
    
    void AnimateFOV()
	{
        float newFOV;
        
        // Zoom takes effect only while the player has hit points left and at least 0.4 seconds
        // after the wand's switchTime. Otherwise the view widens back even if zoomed is true.
        if (zoomed && player.damageable.hitPoints > 0 && wandManager.switchTime + 0.4f < Time.time)
        {
            if (!wasZoomed)
                source.PlayOneShot(zoomInClip, zoomVolume);
            newFOV = zoomFOV;
            smoothMouse.sensitivityModifier = zoomMouseSensitivity;
            
            wasZoomed = true;
        }
        else
        {
            if (wasZoomed)
                source.PlayOneShot(zoomOutClip, zoomVolume);
            newFOV = defaultFOV;
            smoothMouse.sensitivityModifier = 1f;
            wasZoomed = false;
        }

        // Unscaled delta time keeps the easing speed the same when the time scale changes. fovVel
        // carries the smoothing velocity from one frame to the next.
        mainCamera.fieldOfView = Mathf.SmoothDamp(mainCamera.fieldOfView, newFOV, ref fovVel, 0.15f, Mathf.Infinity, Time.unscaledDeltaTime);
        
    }
    
}
