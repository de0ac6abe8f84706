/*
 * Serializable per-biome sky and horizon colors for low sun, high sun and night, grouped under two
 * inspector headers.
 */
using UnityEngine;

[System.Serializable]
public class BiomeSettings
{
	// Biome
	public BiomeEnum biome;

	// Colors
	[Header("Sky Colors")]
	public Color skyLowSun  = new Color(0.968f, 0.529f, 0.533f, 1f);
	public Color skyHighSun = new Color(0.533f, 0.184f, 0.058f, 1f);
	public Color skyNight   = new Color(1f,     1f,     1f,     1f);

	[Header("Horizon Colors")]
	public Color horizonLowSun;
	public Color horizonHighSun;
	public Color horizonNight;
}
