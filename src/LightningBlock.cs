/*
 * Runs one lightning strike each time the object is enabled. After a random delay, a charge effect
 * shows for a second; then the strike damages a small sphere and may destroy its voxel, and two
 * seconds later the object returns to its pool.
 */
using UnityEngine;
using System.Collections;
using radium;

public class LightningBlock : MonoBehaviour {

	public PooledType pooledType = PooledType.BOLT_RAIN;
	[Header("VFX")]
	public GameObject charge;
	public GameObject attack;

	[Header("Damage Type and Shape")]
	public Damage damage;
	public float radius = 1.0f;
	public LayerMask layersToDamage;
	
	Vector3 offset;
	private float delay;

	private TerrainManager terrain;

	void Awake() {
		// The delay is chosen once per object, so a pooled block reuses the same delay, between 0
		// and 1.5 seconds, on every strike.
		delay = Random.Range(0.0f, 1.5f);
		terrain = TerrainManager.instance;
		offset = new Vector3(0, 0.75f, 0);
	}

	void OnEnable() {
		charge.SetActive(false);
		attack.SetActive(false);
		StartCoroutine(LightningBolt());
	}

	IEnumerator LightningBolt() {

		yield return new WaitForSeconds(delay);

		charge.SetActive(true);
		yield return new WaitForSeconds(1f);
		charge.BroadcastMessage("TurnOff");
		attack.SetActive(true);

		IntVec3 voxel = terrain.WorldSpaceToWorldVoxel(transform.position);
		// Random.Range on ints excludes 100, so only values 91 to 99 pass: a 9 in 100 chance to
		// break the voxel.
		if(Random.Range(0, 100) > 90) {
			terrain.DestroyBlock(voxel, Vector3.up * 5f, true);
		}

		DamageManager.instance.DamageSphere(transform.position + offset, layersToDamage, damage, radius, false);
		yield return new WaitForSeconds(1f);
		attack.BroadcastMessage("TurnOff");
		yield return new WaitForSeconds(1f);

		charge.SetActive(false);
		attack.SetActive(false);
		ObjectPool.instance.AddObjectToPool(pooledType, gameObject);
	}

	public void ResetPoolState() {
		charge.SetActive(false);
		attack.SetActive(false);
	}
}
