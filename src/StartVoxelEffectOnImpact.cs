/*
 * On impact, starts a FireManager system of the chosen type at this position.
 */
using UnityEngine;

public class StartVoxelEffectOnImpact : MonoBehaviour {

  public VoxelEffectType type;

  public void OnImpact () {
    FireManager.instance.StartNewSystem(transform.position, type);
  }
}
