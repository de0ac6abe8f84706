using UnityEngine;

public class OrientToNormal : MonoBehaviour 
{
    public Vector3 normal;

	// Update is called once per frame
	void Update () 
	{
		
	}
}
