/*
 * Fades a Light's intensity toward its starting value when turned on and toward zero when turned
 * off. Once the light is off and nearly dark, the component is disabled.
 */
using UnityEngine;

public class FadeLightOnOff : MonoBehaviour
{
    void Awake()
    {
        lightToFade = GetComponent<Light>();
        intensity = lightToFade.intensity;

        // Intensity changes by 1/fadeTime per second, so a full fade takes intensity×fadeTime
        // seconds: intensity 2 with fadeTime 0.5 takes 1 s.
        fadeSpeed = 1.0f / fadeTime;

        on = lightToFade.enabled;
    }

    void Update()
    {
        // turning on
        if (on)
        {
            if (lightToFade.intensity < intensity)
            {
                lightToFade.intensity = Mathf.MoveTowards(lightToFade.intensity, intensity, Time.deltaTime * fadeSpeed);
            }
        }
        // turning off
        else
        {
            if (lightToFade.intensity > 0)
            {
                lightToFade.intensity = Mathf.MoveTowards(lightToFade.intensity, 0, Time.deltaTime * fadeSpeed);
            }
        }

        if (!on && lightToFade.intensity <= 0.01f)
        {
            lightToFade.enabled = false;
        }
       
    }

    public void TurnOn()
    {
        // The light is enabled first so that Update can ramp a disabled light back up.
        lightToFade.enabled = true;
        on = true;
    }

    public void TurnOff()
    {
        on = false;
    }

    [HideInInspector]
    public Light lightToFade;
    float intensity;
    float fadeSpeed;
    bool on;

    public float fadeTime = 0.5f;
}
