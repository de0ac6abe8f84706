/*
 * While hit points remain, calls TakeAllDamage each frame and spawns an unparented waspet at
 * spawnPoint every five seconds; once hit points reach zero it does nothing.
 */
using UnityEngine;

public class WaspetNestAI : MonoBehaviour {

	public GameObject waspetPrefab;
	public Damageable damageable;
	public Transform spawnPoint;
	public float timeSinceSpawned;
	public int numWaspets = 5;

	void Start () {
		
	}

	void Update () {

		if (damageable.hitPoints <= 0f) {
			return;
		}

		damageable.TakeAllDamage();

		timeSinceSpawned += Time.deltaTime;
		if (timeSinceSpawned > 5f) {
			timeSinceSpawned = 0f;
			Object.Instantiate(waspetPrefab, spawnPoint.position, Quaternion.identity);
		}
	}

}
