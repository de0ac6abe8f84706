/*
 * Places a random number of randomly chosen prefabs on distinct anchor points once at startup,
 * parenting each to its point with zero local offset and rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class Garden : MonoBehaviour {
	public Transform[] gardenPoints;
	public GameObject[] gardenItems;
	public int minItems = 1;
	public int maxItems = 3;

	void Start() {

		// Integer Random.Range excludes the max, so the defaults give 1 or 2 items.
		int itemCount = Random.Range(minItems, maxItems);
		List<int> gardenPointsUsed = new List<int>();

		for(int i = 0; i < itemCount; i++) {
			// A repeated point skips this iteration without retrying, so fewer than itemCount
			// items can appear.
			int randomPoint = Random.Range(0, gardenPoints.Length);

			// Don't spawn two items in the same place.
			if(gardenPointsUsed.Contains(randomPoint))
				continue;

			int randomItem = Random.Range(0, gardenItems.Length);
			GameObject gardenItem = (GameObject) Instantiate(gardenItems[randomItem]);
			gardenItem.transform.SetParent(gardenPoints[randomPoint]);
			gardenItem.transform.localRotation = Quaternion.identity;
			gardenItem.transform.localPosition = Vector3.zero;
			gardenPointsUsed.Add(randomPoint);
		}
	
	}

}
