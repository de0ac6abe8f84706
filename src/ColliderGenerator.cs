/*
 * Plain data holder: a center, a size and a life time.
 */
using UnityEngine;

public class ColliderGenerator {
    public Vector3 center;
    public Vector3 size;
    public float life_time;
}
