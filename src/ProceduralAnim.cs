/*
 * Each frame sets the local position to (0, offset plus a sine of amplitude magnitude, 0) and adds
 * speed degrees per second to the local Y angle read at Start; magnitude 2 with offset 1 gives a y
 * from -1 to 3.
 */
using UnityEngine;

public class ProceduralAnim : MonoBehaviour 
{
	public float offset;
	
	[Header("Rotate Y")]
	public float speed;
	
	[Header("Vertical Sin Wave")]
	public float magnitude = 2;
	public float frequency = 1;
	
	Vector3 rotation = new Vector3();

	void Start()
	{
		rotation = transform.localEulerAngles;
	}

	// Update is called once per frame
	void Update () 
	{
		float sine = Mathf.Sin(Time.timeSinceLevelLoad * frequency) * magnitude;
		
		transform.localPosition = new Vector3(0, sine + offset, 0);

		rotation.y += Time.deltaTime * speed;
		
		transform.localEulerAngles = rotation;
    }
}
