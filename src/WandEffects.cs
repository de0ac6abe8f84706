/*
 * Serializable bundle tying a Wand value to its effect objects, materials, mesh and light.
 */
using UnityEngine;

[System.Serializable]
public class WandEffects {
  public Wand wandType;
  public GameObject effectsRoot;
  public GameObject flare;
  public Material gemMaterial;
  public Material staffMaterial;
  public GameObject mesh;
  public Light light;
}
