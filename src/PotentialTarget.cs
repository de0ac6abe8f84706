using UnityEngine;

/// <summary>
/// A target seen by an AIVision scan, with its direction, distance and visibility from the eye.
/// </summary>
public class PotentialTarget {
    public AITarget target;
    public bool isVisible;
    public float distance;
    public Vector3 direction;

    public PotentialTarget(AITarget tgt)
    {
        target = tgt;
    }
}
