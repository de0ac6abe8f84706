/*
 * Scrolls a compass strip sideways to match the player's yaw; one full turn moves it by
 * fullRotation.
 */
using UnityEngine;
	
	public class GameCompass : MonoBehaviour {
	
	public Transform playerObject;
	public RectTransform rotationObject;
		public Transform attachToThisObject;
		public Vector3 leftOfCompass;
		public Vector3 rightOfCompass;
		public GameObject trackingArrow;
		public GameObject[] activeTrackingArrows;
		public Transform[] enemiesTracking;
	
	public float fullRotation = -2048;
	public float northOffset = 120;
		

		public Transform boat;
		public Transform tree;
		public Transform demonPortal;

	// Update is called once per frame
	public void Update () {
		// With the defaults, a yaw of 90 gives 90/360 × -2048 + 120 = -392.
		rotationObject.anchoredPosition3D = new Vector3( ((playerObject.eulerAngles.y % 360 )/ 360.0f * fullRotation) + northOffset, rotationObject.anchoredPosition3D.y, 0);
	}
}
