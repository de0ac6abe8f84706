using UnityEngine;

/// <summary>
/// The day cycle. timeOfDay runs from 0 to 1 over dayLength seconds and wraps (night is about
/// 0.58 to 0.95), unless manualOverrideTime holds it where another script puts it. The ambient
/// light and fog follow the sky colours of the level's biome.
/// </summary>
public class TimeOfDay : MonoBehaviour
{
    public static TimeOfDay instance;

    [Range(0f, 1f)]
    public float timeOfDay = 0f;
    public bool manualOverrideTime = false;
    public float dayLength = 600f; // seconds

    [Header("Light")]
    // how bright the ambient light is over the day
    public AnimationCurve ambientIntensity = new AnimationCurve(
        new Keyframe(0f, 1f), new Keyframe(0.45f, 1f), new Keyframe(0.6f, 0.15f),
        new Keyframe(0.92f, 0.15f), new Keyframe(1f, 1f));
    public BiomeSettings[] biomeSettings;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (!manualOverrideTime)
        {
            timeOfDay = Mathf.Repeat(timeOfDay + Time.deltaTime / dayLength, 1f);
        }

        BiomeSettings sky = GetBiomeSettings();
        if (sky == null)
        {
            return;
        }
        float light = ambientIntensity.Evaluate(timeOfDay);
        // the sun is highest at a quarter of the cycle and down from half way
        float sunHeight = Mathf.Clamp01(Mathf.Sin(timeOfDay * Mathf.PI * 2f));
        RenderSettings.ambientLight = Color.Lerp(sky.skyNight, Color.Lerp(sky.skyLowSun, sky.skyHighSun, sunHeight), light) * light;
        RenderSettings.fogColor = Color.Lerp(sky.horizonNight, Color.Lerp(sky.horizonLowSun, sky.horizonHighSun, sunHeight), light);
    }

    BiomeSettings GetBiomeSettings()
    {
        if (biomeSettings == null || TerrainManager.instance == null)
        {
            return null;
        }
        foreach (BiomeSettings s in biomeSettings)
        {
            if (s.biome == TerrainManager.instance.biome) { return s; }
        }
        return null;
    }
}
