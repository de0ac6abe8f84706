using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Script for enemy AIs to scan for tagets. Can see multiple tagets and decide which one is closest to its eye location.
/// </summary>
public class AIVision : MonoBehaviour {
	public AITargetsEnum targetType;
	[Header("AI Vision System")]
	private LayerMask targetLayers = (LayerMask)~0;
	public float visionRadius = 25f;
	public Transform eyeLocation;
	public bool useRayCast = true;
	public bool targetMustBeVisible = true;

	//time-sliced logic
	[Header("Time-sliced Updates")]
	public float timeBetweenUpdates = 1.0f;

	//directional vision
	[Header("Directional Vision")]
	public bool useDirectionalVision = true;
	public float innerVisionRadius = 20f;
	public float visionRange = 45f;

	//being damaged puts the AI on high-alert
	[Header("Alerted Vision When Damaged")]
	public float alertTime = 5.0f;
	[HideInInspector]
	public float timeSinceDamaged;
	float timeSinceUpdate;

	//pass all of this data into the AIVision class, so other queries can reuse tempDat (and avoid GC alloc there)
	[HideInInspector]
    private List<AITarget> targetsNearby;
	[HideInInspector]
	public PotentialTarget closestTarget;
	TotalRayCastHit hit;
    TerrainManager terrain;
    AITargetManager targetManager;

	// Use this for initialization
	void Awake () {
        terrain = TerrainManager.instance;
        targetManager = AITargetManager.instance;
        targetsNearby = new List <AITarget>();
		timeSinceDamaged = float.MaxValue;

		targetLayers = (1 << LayerMask.NameToLayer ("NPCs")) |
		                (1 << LayerMask.NameToLayer ("NPCGhosts")) |
		                (1 << LayerMask.NameToLayer ("Player")) |
		                (1 << LayerMask.NameToLayer ("VoxelTerrain")) |
		                (1 << LayerMask.NameToLayer ("WorldCollision")) |
		                (1 << LayerMask.NameToLayer ("Quest Shields")) |
		                (1 << LayerMask.NameToLayer ("Ship"));

		// The AI's own layer is left out so that rays from its eye do not count its own body as a
		// hit.
		targetLayers &= ~(1 << this.gameObject.layer);
	}

	void Update() {
		timeSinceUpdate += Time.deltaTime;
		timeSinceDamaged += Time.deltaTime;
		if (timeSinceUpdate > timeBetweenUpdates) {
			LookForTargets ();
			timeSinceUpdate = 0f;
		}
	}

	public PotentialTarget GetClosestActiveTarget() {
		return closestTarget;
	}

    public void LookForTargets()
    {
        float closestDist = Mathf.Infinity;
        closestTarget = null;

        // timeSinceDamaged starts at float.MaxValue, so the AI is not alerted until something sets
        // the value lower.
        bool alerted = (timeSinceDamaged <= alertTime);//if damaged within alertTime seconds,
        // While alerted, the search radius is a fixed 60 instead of visionRadius.
        targetManager.GetTargetsNearPosition(targetType, eyeLocation.position, alerted ? 60 : visionRadius, ref targetsNearby);
        for (int i = 0; i < targetsNearby.Count; i++)
        {
            var nearbyTarget = targetsNearby[i];
            var target = new PotentialTarget(nearbyTarget);

            target.direction = target.target.targetTransform.position - eyeLocation.position;
            // The distance is taken before the direction is normalized, because afterwards its
            // magnitude is 1.
            target.distance = target.direction.magnitude;
            target.direction.Normalize();

            if (!alerted)
            {
                if (useDirectionalVision)
                {
                    // Targets within innerVisionRadius are seen in every direction; beyond it they
                    // must lie within visionRange degrees of the eye's forward.
                    if (target.distance > innerVisionRadius && Vector3.Angle (eyeLocation.forward, target.direction) > visionRange)
                    {
                        continue;
                    }
                }
            }

            if (alerted == false)
            {
                if (useRayCast)
                {
                    // A target at the eye has no direction to cast in (the voxel cast throws on it); it
                    // counts as not hit, as a physics ray with no direction gives.
                    bool collisionFound = target.direction != Vector3.zero && terrain.TotalRayCast(eyeLocation.position, target.direction, target.distance, out hit,
                        targetLayers);
                    // The target counts as visible only if the ray hits one of the target's own
                    // colliders; a voxel hit, another collider or no hit at all counts as blocked.
                    target.isVisible = collisionFound && hit.useVoxelRay == false && System.Array.IndexOf(target.target.colliders, hit.physxHit.collider) >= 0;
                }
                else
                {
                    target.isVisible = true;
                }
            }
            else
            {
                target.isVisible = true;
            }

            if (target.distance < closestDist && target.target.targetActive)
            {
                if (targetMustBeVisible)
                {
                    if (!target.isVisible)
                        continue;
                }
				closestDist = target.distance;
                closestTarget = target;
            }
        }
    }
}
