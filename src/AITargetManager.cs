using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maintains a list of all targets currently alive in the game, e.g. players, npcs and monsters.
/// </summary>
public class AITargetManager : MonoBehaviour {
	public static AITargetManager instance;

	/// <summary>
	/// Every target is listed twice, once under its own type and once under ALL.
	/// </summary>
	public Dictionary<AITargetsEnum, List<AITarget>> targets = new Dictionary<AITargetsEnum, List<AITarget>> ();

	void Awake() {
		instance = this;

		//build a dictionary of all enum types: for faster access time in game.
		foreach (AITargetsEnum targetType in System.Enum.GetValues (typeof(AITargetsEnum))) {
			// Every enum value gets an empty list here, so AddTarget and RemoveTarget never hit a
			// missing key.
			targets.Add (targetType, new List<AITarget> ());
		}
	}

    public void AddTarget(AITarget target)
    {
        // A target whose type is ALL is added to the same list twice.
        targets[target.targetType].Add(target);
        targets[AITargetsEnum.ALL].Add(target);
    }

    public void RemoveTarget(AITarget target) {
		targets [target.targetType].Remove (target);
		targets [AITargetsEnum.ALL].Remove (target);
	}

    /// <summary>
    /// tgts is cleared first and then filled again, so the caller can reuse one list with no new
    /// allocation.
    /// </summary>
    public void GetTargetsNearPosition(AITargetsEnum targetType, Vector3 position, float radius, ref List<AITarget> tgts)
    {
        tgts.Clear();

		float radiusSquared = radius * radius;
		List<AITarget> candidates = targets [targetType];
		foreach (AITarget target in candidates) {
			Vector3 direction = target.targetTransform.position - position;
			// Comparing squared distances avoids a square root; a radius of 25 is compared as 625.
			if (direction.sqrMagnitude < radiusSquared) {
				//if the AITarget is active, then add it
				if (target.targetActive) {
					tgts.Add (target);
				}
			}
		}
    }
}
