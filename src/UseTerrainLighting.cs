using UnityEngine;

// Allows easy dynamic dimming of entities to help them belong to the same world in a uniform way
public class UseTerrainLighting : MonoBehaviour
{
    public int tickRate = 20;

    int ticks;
    TerrainManager terrain;
    Transform xform;
    float value, inv_light = 1f/TerrainLightManager.SUN_LEVEL;
    Renderer renderComp;
    Material materal;

    bool initialized = false;

	void Start ()
    {
        terrain = TerrainManager.instance;
        xform = GetComponent<Transform>();
        renderComp = GetComponent<Renderer>();
        // The first update is staggered randomly, so objects sharing a tickRate don't all sample
        // the light on the same frame.
        ticks = Random.Range(0, tickRate);
        initialized = false;
	}

    void OnEnable()
    {
        // this is to ensure lighting is calculated immediately when the object is enabled
        initialized = false;        // lighting is calculated next update
    }
	
	void Update ()
    {
        ticks++;
	    if((ticks >= tickRate) || (!initialized))
        {
            ticks = 0;
            initialized = true;
            // Scales the 0..255 terrain light to 0..1, e.g. 128 gives about 0.5.
            value = terrain.GetLightValue(xform.position) * inv_light;
            // renderer.material creates a per-object material copy, so dimming one object does not
            // change the others that share it.
            renderComp.material.SetFloat("_GlobalOcclusion", value);
        }
	}

    public static void AssignTerrainLightToGlobalOcclusion(TerrainManager terrain, Vector3 point, Renderer meshRenderer)
    {
        float value = terrain.GetLightValue(point) * (1f/TerrainLightManager.SUN_LEVEL);
        meshRenderer.material.SetFloat("_GlobalOcclusion", value);
    }
}
