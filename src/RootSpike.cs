/*
 * Fire marks the spike as fired, which RootBoilAI checks, and launches every IProjectile component
 * on it at the target's current position.
 */
using UnityEngine;

public class RootSpike : MonoBehaviour {

	public bool fired;

	public void Fire(Transform targetTransform) {
        fired = true;
        IProjectile[] projs = GetComponents<IProjectile>();
        for (int i = 0; i < projs.Length; i++) {
            projs[i].Fire(transform.position, targetTransform.position, targetTransform, Vector3.zero, true);
        }

    }

}
