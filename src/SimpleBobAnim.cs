/*
 * Sways the object in world X and Y around its Start position on two independent sine waves and
 * leaves Z alone; time since level load drives both waves, so all instances stay in phase.
 */
using UnityEngine;

public class SimpleBobAnim : MonoBehaviour 
{
	float initX;
	float initY;
	
	public float magnitude = 2;
	public float frequency = 1;
	
	public float vertMagnitude = 2;
	public float vertFrequency = 1;

	void Start()
	{
		initX = transform.position.x;
		initY = transform.position.y;
	}

	// Update is called once per frame
	void Update () 
	{
		Vector3 pos = transform.position;
		
		pos.x = initX + Mathf.Sin(Time.timeSinceLevelLoad * frequency) * magnitude;
		pos.y = initY + Mathf.Sin(Time.timeSinceLevelLoad * vertFrequency) * vertMagnitude;
		
		transform.position = pos;
    }
}
