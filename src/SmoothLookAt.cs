/*
 * Turns the object toward target, or toward altTarget when target is null, while lookAt is set,
 * and back to its rest orientation otherwise, at lookSpeed degrees per second. Start creates a
 * sibling reference holding the starting local pose. That reference supplies both the rest
 * rotation and the axis the aim is clamped around.
 */
using UnityEngine;

public class SmoothLookAt : MonoBehaviour 
{
	public bool lookAt = false;
	
	public Transform target;
	
	public Vector3 altTarget;
	
	public bool limitAngle = true;
	
	public float angleLimit = 75;
	
	public float lookSpeed = 100;
	
    float lookAmount;
    float tgtLookAmount;

    Vector3 aim;
    Quaternion lookRot;
    Quaternion tgtRot;
    Transform reference;

    void Start()
    {
        lookAmount = (lookAt) ? 1 : 0;

        GameObject refObj = new GameObject("look_at_ref");
        reference = refObj.transform;
        reference.parent = transform.parent;
        reference.localPosition = transform.localPosition;
        reference.localRotation = transform.localRotation;
    }

    void Update()
    {
        tgtLookAmount = (lookAt) ? 1 : 0;

        lookAmount = Mathf.MoveTowards(lookAmount, tgtLookAmount, Time.deltaTime*lookSpeed);

        if(lookAt) 
        {
            if (target == null)
            {
                aim = altTarget - transform.position;  
            }
            else
            {
                aim = target.position - transform.position;
            }

			if (limitAngle)
				aim = ClampVector(aim, reference.forward, angleLimit);
        }

		tgtRot = (lookAt) ? Quaternion.LookRotation(aim, Vector3.up) : reference.rotation;

		transform.rotation = Quaternion.RotateTowards(transform.rotation, tgtRot, Time.deltaTime*lookSpeed);
    }

    /// <summary>
    /// Beyond maxAngle, the aim moves maxAngle/angle of the way from the unit center to the unit
    /// vector, along the straight line between them; with an angle of 90 and a limit of 75 that is
    /// 75/90 of the way.
    /// </summary>
    private Vector3 ClampVector(Vector3 vector, Vector3 center, float maxAngle)
	{
		float angle = Vector3.Angle(center, vector);
		
		if(angle <= maxAngle)
			return vector;
		
        vector.Normalize();
		center.Normalize();

        Vector3 offset = (vector - center) / angle;

        return offset * maxAngle + center;
	}
}
