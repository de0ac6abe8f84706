/*
 * Orbits the world origin on a circle of radius in the XZ plane, at the height read in Start, and
 * always faces the origin. The angle advances by speed radians per second, so a speed of 0.1 takes
 * about 63 seconds per lap.
 */
using UnityEngine;

public class TurntableAnim : MonoBehaviour 
{
	public GameObject target;
	
	public float speed = 0.1f;
	
	public float radius = 95f;
	
	private float angle = 0;
	
	private float height = 17;

	void Start () 
	{
		height = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () 
	{
		angle += Time.deltaTime * speed;
		
		Vector2 xzdir = GetXYDirection(angle, radius);
		Vector3 pos = new Vector3(xzdir.x, height, xzdir.y);
		
		transform.position = pos;
		
		pos.Normalize();
		
		transform.rotation = Quaternion.LookRotation(-pos);
	}

	private Vector2 GetXYDirection(float radians, float magnitude)
	{
		return new Vector2(Mathf.Cos(radians), Mathf.Sin(radians)) * magnitude;
	}
}
