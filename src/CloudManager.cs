using UnityEngine;

public class CloudManager : MonoBehaviour {

	//Singleton references
	public static CloudManager instance;
	
	public enum AxisEnum {X,Y,Z};
	public AxisEnum direction;
	
	//The min speed to spawn a cloud
	public Vector2 speedRange;
	//Min size of a cloud
	public Vector2 sizeRange;
	
	//Min Position above terrain to set a cloud
	public Vector3 minPosition;
	//Max position above terrain to set a cloud
	public Vector3 maxPosition;
	
	public Transform cloudGroup;	
	
	[HideInInspector]
	public Transform[] clouds;
	
	Vector3 velocity;
	
	//Major Axis to move along
	int axis;

	int currentCloud;
	int numClouds;

	void Awake() {
		//Singleton reference
		instance = this;
		
		axis = (int)direction;
		
		float speed = Random.Range(speedRange.x, speedRange.y);
		
		velocity = new Vector3(0f,0f,0f);
		// Velocity is set on one axis only and is added once per frame, not scaled by deltaTime.
		velocity[axis] = speed;
		
		//Set default to children of GameObject attached to this script
		if (clouds.Length <= 0) {
			int numClouds = cloudGroup.childCount;
			clouds = new Transform[numClouds];
			for (int i=0; i < numClouds; i++) {
				clouds[i] = cloudGroup.GetChild(i);
			}
		}
		
		foreach (Transform cloud in clouds) {
			Vector3 pos = new Vector3();
			pos.x = Random.Range(minPosition.x, maxPosition.x);
			pos.y = Random.Range(minPosition.y, maxPosition.y);
			pos.z = Random.Range(minPosition.z, maxPosition.z);
			cloud.position = pos;
			
			float scale = Random.Range(sizeRange.x, sizeRange.y);
			Vector3 size = new Vector3(scale, scale, scale);
			cloud.localScale = size;
		}

		currentCloud = 0;
		numClouds = clouds.Length;
		
	}
	
	void Update() {
		// Moves 20 clouds per frame round-robin; with 5 clouds each moves 4 times per frame. Needs
		// at least one cloud.
		for (int i=0; i < 20; i++) {
			Transform cloud = clouds[currentCloud % numClouds];
			cloud.position += velocity;
			// A cloud past the max on the moving axis wraps back to the min, keeping its other
			// coordinates.
			if (cloud.position[axis] >= maxPosition[axis]) {
				Vector3 pos = cloud.position;
				pos[axis] = minPosition[axis];
				cloud.position = pos;
			}
			currentCloud++;
		}
	}
	
	
	
}
