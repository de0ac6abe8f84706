/*
 * Marks an object as something AIs can aim at, and keeps it registered with AITargetManager while
 * it is enabled. OnEnable fills in a default targetTransform and collider list before registering,
 * and OnDisable unregisters it. FindAITarget walks up from any transform, such as a hit
 * collider's, to the nearest AITarget on that object or one of its ancestors.
 */
using UnityEngine;

/// <summary>
/// All monsters and NPCs and Player have an AITarget component, so aggressive AIs can know if something is a target or not.
/// </summary>
public class AITarget : MonoBehaviour {
	[Header ("Type of Target for Attacking")]
	public AITargetsEnum targetType;
	public bool targetActive;
    public Damageable damageable;
    [Header ("If null, uses this.transform")]
	public Transform targetTransform;
    public Transform rootTransform;
    [Header ("Which colliders belong to this target?")]
	[Header ("(if empty, will use ALL children colliders)")]
	public Collider[] colliders;

	void OnDisable ()
	{
		AITargetManager.instance.RemoveTarget (this);
	}

    void OnEnable ()
    {
        if (targetTransform == null)
            targetTransform = transform;

        // AIVision compares ray hits against this array to decide whether a hit belongs to this
        // target. An empty array is filled once with all colliders in the hierarchy, including
        // this object's own.
        if (colliders.Length == 0)
            colliders = gameObject.GetComponentsInChildren<Collider>();

        AITargetManager.instance.AddTarget (this);
    }

	/// <summary>
	/// Setting enabled to false runs OnDisable, which also removes the target from the manager.
	/// </summary>
	public void OnDie() {
		targetActive = false;
        enabled = false;
	}

    public static AITarget FindAITarget(Transform c)
    {
        var t = c;
        while (true)
        {
            var target = t.GetComponent<AITarget>();
            if (target)
            {
                return target;
            }


            if (t.parent == null)
            {
                break;
            }
            else
            {
                t = t.parent;
            }
        }
        return null;
    }
}
