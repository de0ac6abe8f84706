/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class DarkRose : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
