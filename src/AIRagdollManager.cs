/*
 * Switches a character's child rigidbodies between an animated, kinematic pose and a physics
 * ragdoll. Start and OnEnable freeze every body. OnDie gives the bodies to gravity, turns off
 * DynamicBone components, turns on TerrainCollisionGenerator components and moves the whole
 * hierarchy to the Ragdolls layer. ResetPoolState undoes each of those steps so a pooled character
 * can be reused, and puts the hierarchy back on the NPCs layer.
 */
using UnityEngine;

public class AIRagdollManager : MonoBehaviour {
    // Use this for initialization
    void Start() {
		DisableRagdoll ();
	}

    void OnEnable () {
		DisableRagdoll ();
	}

	/// <summary>
	/// Kinematic bodies ignore forces, so only the animation moves the bones. Clearing velocity
	/// drops any motion left over from an earlier ragdoll.
	/// </summary>
	void DisableRagdoll ()
	{
		Rigidbody[] bodies = GetComponentsInChildren<Rigidbody> ();
		foreach (Rigidbody body in bodies) {
			body.useGravity = false;
			body.isKinematic = true;
            body.velocity = Vector3.zero;
            body.maxDepenetrationVelocity = 1.0f;
        }
	}

	//Need to switch various components between active/not-active
	public void OnDie() {
		Rigidbody[] bodies = GetComponentsInChildren<Rigidbody> ();
		foreach (Rigidbody body in bodies) {
			body.useGravity = true;
			body.isKinematic = false;
            body.velocity = Vector3.zero;
            // The depenetration speed here is lower than in the frozen setting (0.1 against 1.0),
            // so limbs that overlap are pushed apart slowly when physics takes over.
            body.maxDepenetrationVelocity = 0.1f;
        }
		DynamicBone[] dBones = GetComponentsInChildren<DynamicBone> ();
		foreach (DynamicBone dB in dBones) {
			dB.enabled = false;
		}
		TerrainCollisionGenerator[] collidersList = GetComponentsInChildren<TerrainCollisionGenerator> ();
		foreach (var collider in collidersList) {
			collider.enabled = true;
		}
        int ragdollLayer = LayerMask.NameToLayer("Ragdolls");
        SetLayerRecursively(gameObject, ragdollLayer);
    }

    public static void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;

        // Because of the true argument, GetComponentsInChildren includes obj's own transform and
        // any inactive children, so every object in the hierarchy gets the layer.
        foreach (Transform child in obj.transform.GetComponentsInChildren<Transform>(true))
            child.gameObject.layer = layer;
    }

    public void ResetPoolState()
    {
        int enemyLayer = LayerMask.NameToLayer("NPCs");
        SetLayerRecursively(gameObject, enemyLayer);

        DisableRagdoll();

        DynamicBone[] dBones = GetComponentsInChildren<DynamicBone>();
        foreach (DynamicBone dB in dBones)
        {
            dB.enabled = true;
        }
        TerrainCollisionGenerator[] collidersList = GetComponentsInChildren<TerrainCollisionGenerator>();
        foreach (var collider in collidersList)
        {
            collider.enabled = false;
        }
    }
}
