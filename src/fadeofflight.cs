/*
 * Turns a Light off with a short flare. TurnOff raises the intensity and can move the light to a
 * nearby surface voxel; Update then drains the intensity to zero over timeToFade seconds and
 * disables the light. Enabling the object restores the recorded intensity and enabled state.
 */
using UnityEngine;
using radium;

public class FadeOffLight : MonoBehaviour
{
    void Awake()
    {
        lightComp = GetComponent<Light>();
        origIntensity = lightComp.intensity;
        origState = lightComp.enabled;

        terrain = TerrainManager.instance;
    }

    /// <summary>
    /// Awake runs before OnEnable, so lightComp and the recorded values are already set here.
    /// </summary>
    void OnEnable()
    {
        ResetPoolState();
    }

    private void ResetPoolState()
    {
        lightComp.intensity = origIntensity;
        lightComp.enabled = origState;
    }

    private void TurnOff()
    {
        fadingOff = true;
        lightComp.intensity += flareBeforeFade;

        // This rate empties the boosted intensity in timeToFade seconds: 3 + 5 = 8 over 1 s gives
        // 8 per second.
        speed = lightComp.intensity / timeToFade;

        if (moveToNearestAirBlock)
        {
            IntVec3 voxelPos = terrain.WorldSpaceToWorldVoxel(gameObject.transform.position);
            IntVec3 closestPos;
            // The position stays unchanged when no surface block is found.
            if (terrain.FindClosestSurfaceBlock(voxelPos, 1, out closestPos))
            {
                lightComp.gameObject.transform.position = terrain.WorldVoxelToWorldSpace(closestPos);
            }
        }
    }

    void Update()
    {
        if (fadingOff)
        {
            lightComp.intensity -= Time.deltaTime * speed;

            if (lightComp.intensity <= 0.0f)
            {
                lightComp.enabled = false;
                fadingOff = false;
            }
        }
    }

    public bool fadingOff;

    public float timeToFade = 1.0f;
    public float flareBeforeFade = 5.0f;
    private float speed = 0.1f;

    public bool moveToNearestAirBlock = true;

    Light lightComp;
    TerrainManager terrain;

    float origIntensity;
    bool origState;

}
