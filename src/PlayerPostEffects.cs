/*
 * Each frame eases light_val toward the darkness at the player's position, scaled by
 * TerrainLightManager.SUN_LEVEL so that full sun gives 0.
 */
using UnityEngine;

public class PlayerPostEffects : MonoBehaviour
{
	public float speed = 5f;
	
	private TerrainManager terrain;
	
	private float light_val;
	private float tgt_light;

	void Start ()
	{
		terrain = TerrainManager.instance;
		
		light_val = 1;
		tgt_light = 1;
	}
	
	void Update ()
	{
		tgt_light = TerrainLightManager.SUN_LEVEL - terrain.GetLightValue(transform.position);
		tgt_light *= 1f / TerrainLightManager.SUN_LEVEL;
		light_val = Mathf.Lerp (light_val, tgt_light, Time.deltaTime * speed);
	}
}
