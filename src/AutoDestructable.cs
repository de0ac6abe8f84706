/*
 * Makes an object destructible in one hit: Start adds physics parts if needed, a one-hit-point
 * Damageable, a dissolve material and a sizzle sound. Update watches the hit points and starts
 * Die, which disables interaction, plays the dissolve and then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class AutoDestructable : MonoBehaviour {

	public bool destroyed = false;
	public bool setToObjectsLayer = true;

	MeshRenderer meshRenderer;
	Damageable damageable;
	Material burnDissolveMaterial;

	AudioSource source;
	AudioClip sizzle;

	// Use this for initialization
	void Start () {
		if (setToObjectsLayer) gameObject.layer = LayerMask.NameToLayer("Objects");
		// Only objects without a Rigidbody get a shrunken capsule collider and a kinematic
		// Rigidbody, and Die relies on a Rigidbody being present.
		if (GetComponent<Rigidbody>() == null) {
			CapsuleCollider col = gameObject.AddComponent<CapsuleCollider>();

			col.height *= 0.9f;
			col.radius *= 0.7f;

			Rigidbody rb = gameObject.AddComponent<Rigidbody>();
			rb.isKinematic = true;
		}

		damageable = gameObject.AddComponent<Damageable>();
		damageable.maxHitPoints = 1f;
		damageable.hitPoints = 1f;

		meshRenderer = GetComponent<MeshRenderer>();
		Material burnDissolveRes = (Material) Resources.Load("materials/actor_burn_dissolve", typeof(Material));
		// Each object gets its own material instance, so its dissolve progress does not affect
		// other objects.
		burnDissolveMaterial = new Material(burnDissolveRes);

		source = SoundUtils.AddAudioSource(gameObject, true);
		sizzle = (AudioClip) Resources.Load("sounds/misc/destroy_sizzle", typeof(AudioClip));
	}

	void Update() {
		if (destroyed) return;
		if (damageable.hitPoints <= 0f) {
			StartCoroutine(Die());
		}
	}

	IEnumerator Die() {
		// Die sets the destroyed flag before its first yield, so Update stops calling it once it
		// has started.
		if (destroyed) yield break;
		destroyed = true;
		InteractableItem interactable = GetComponent<InteractableItem>();
		if (interactable != null) interactable.enabled = false;
		CollectableItem collectable = GetComponent<CollectableItem>();
		if (collectable != null) collectable.enabled = false;

		GetComponent<Rigidbody>().detectCollisions = false;

		meshRenderer.material = burnDissolveMaterial;
		source.PlayOneShot(sizzle, 0.3f);

		float maxSliceAmount = 0.7f;
		float sliceAmount = 0f;
		float dissolveSpeed = 0.2f;

		while (true) {
			sliceAmount += Time.deltaTime * dissolveSpeed;
			burnDissolveMaterial.SetFloat("_SliceAmount", sliceAmount);
			// At speed 0.2 the slice reaches 0.7 after about 3.5 seconds, and the object is
			// destroyed one second later.
			if (sliceAmount >= maxSliceAmount) break;
			yield return null;
		}

		yield return new WaitForSeconds(1f);

		Destroy(gameObject);
		yield break;
	}
}
