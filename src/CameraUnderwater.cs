/*
 * Switches the camera between above-water and underwater looks by comparing its height with the
 * water level each frame. A crossing swaps the visible surface plane and the fog height and
 * density, and enables depth of field only underwater. The underwater flag makes each switch run
 * once per crossing.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraUnderwater : MonoBehaviour
{
    public Transform mainCamTransform;

    [Header("Under/Over Water Surfaces")]
    public GameObject waterPlane;
    public GameObject underwaterPlane;

    [Header("Water fog settings")]
    public float fogHeightAboveWater = 10f;
    public float fogHeightBelowWater = 12f;
    public float heightDensityAboveWater = 10f;
    public float heightDensityBelowWater = 12f;
    GlobalFog globalFog;
    DepthOfField dof;

    [HideInInspector]
    public bool underwater = false;
    float waterLevel;
    public TimeOfDay timeOfDay;

    // Use this for initialization
    void Start() {
        dof = mainCamTransform.GetComponent<DepthOfField>();
        dof.enabled = false;
        globalFog = mainCamTransform.GetComponent<GlobalFog>();
        globalFog.height = fogHeightAboveWater;
        globalFog.heightDensity = heightDensityAboveWater;

        // The water level is read once here, so later changes to it are not seen.
        waterLevel = TerrainManager.instance.waterLevel;
    }

    // Update is called once per frame
    void Update() {
        // The camera counts as underwater only when it is at least 0.02 below the level.
        if (mainCamTransform.position.y + 0.02f <= waterLevel) {
            if (!underwater) {
                underwater = true;
                underwaterPlane.SetActive(true);
                waterPlane.SetActive(false);
                globalFog.height = fogHeightBelowWater;
                globalFog.heightDensity = heightDensityBelowWater;
                dof.enabled = true;

            }
        }
        else if (underwater) {
            underwater = false;
            underwaterPlane.SetActive(false);
            waterPlane.SetActive(true);
            globalFog.height = fogHeightAboveWater;
            globalFog.heightDensity = heightDensityAboveWater;
            dof.enabled = false;
        }
    }
}
