/*
 * Makes the linked VoxelMovement chase this object's position every frame.
 */
using UnityEngine;

public class AITargetDebugger : MonoBehaviour {

	public VoxelMovement voxelMovement;

	void Start () {
		
	}

	void Update () {
		voxelMovement.target = transform.position;
	}

}
