/*
 * Replaces itself at Start with one uniformly chosen entry of prefabs, spawned at its own position
 * under /PREFABS.
 */
using UnityEngine;

public class SpawnRandomPrefab : MonoBehaviour {

	[Header("Spawns One of These At Start()")]
	public GameObject[] prefabs;
	
	void Start () {
		GameObject obj = Instantiate(
			prefabs[Random.Range(0, prefabs.Length)], 
			transform.position, 
			Quaternion.identity) as GameObject;
		obj.transform.parent = GameObject.Find("/PREFABS").transform;
		obj.SetActive(true);
		Destroy(gameObject);
	}
}
