/*
 * Aims and fires a turret at vehicles. Each frame it picks a target, eases the shaft up or down,
 * and turns the yaw and pitch parts toward the target or back to rest. It then starts or stops the
 * firing effect.
 */
using UnityEngine;

public class TurretAI : MonoBehaviour 
{
	public GameObject shaftObj;
	public GameObject yawObj;
	public GameObject pitchObj;
	public F3DFXController fxController;

	public AITarget[] targetObjects;
	private GameObject currentTarget;

	// Use this for initialization
	void Start () 
	{
		// Targets are collected only once here, so AITargets created later are never considered.
		targetObjects = FindObjectsOfType(typeof(AITarget)) as AITarget[];
		
		is_firing = false;	
	}
	
	// Update is called once per frame
	void Update () 
	{
		currentTarget = null;
		
		foreach (AITarget t in targetObjects)
		{
			// The implicit bool check skips targets destroyed since Start.
			if (t && t.targetType == AITargetsEnum.VEHICLE && t.targetActive)
			{
				float distanceToCurrentTarget = Vector3.Distance(transform.position, t.transform.position);
				
				// Takes the first qualifying target in array order within 75 units, not the
				// closest.
				if(distanceToCurrentTarget <= 75.0f)
				{
					currentTarget = t.gameObject;
					break;		
				}
			}
		}
		
		
		AnimateShaft();
		AnimateYaw();
		AnimatePitch();
		
		Attack();
	}

	void AnimateShaft()
	{
		Vector3 aim_pos = new Vector3();
		
		if(currentTarget)
		{
			aim_pos.Set(0.0f, 5.0f, 0.0f);
		}
		else
		{
			aim_pos.Set(0.0f, 0.0f, 0.0f);
		}
		
		// Lerping by deltaTime each frame eases the shaft toward local height 5 with a target, or
		// 0 without, covering a share of the remaining gap per frame.
		shaftObj.transform.localPosition = Vector3.Lerp(shaftObj.transform.localPosition, aim_pos, (Time.deltaTime*1.0f));
	}
	
	void AnimateYaw()
	{
		Quaternion target_rot;
		
		if(currentTarget)
		{
			Vector3 target_pos = currentTarget.transform.position;
			Vector3 target_dir = target_pos - yawObj.transform.position;
	
			target_rot = Quaternion.LookRotation(target_dir, Vector3.up);

			target_rot.z = 0.0f;
			target_rot.x = 0.0f;
		}		
		else
		{
			target_rot = Quaternion.identity;
		}

		Quaternion aim_dir = transform.rotation * target_rot;
		yawObj.transform.rotation = Quaternion.Slerp(yawObj.transform.rotation, aim_dir, (Time.deltaTime*5.0f));
	}
	
	
	private static float AIM_LIMIT = 50.0f;
	
	void AnimatePitch()
	{
		Quaternion target_rot;
		
		if(currentTarget)
		{
			Vector3 target_pos = currentTarget.transform.position;
			Vector3 target_dir = target_pos - pitchObj.transform.position;
	
			target_rot = Quaternion.LookRotation(target_dir, Vector3.up);
	
			target_rot.z = 0.0f;
			target_rot.y = 0.0f;
			
			if(target_rot.x > AIM_LIMIT)
				target_rot.x = AIM_LIMIT;
		}
		else
		{
			target_rot = Quaternion.identity;
		}

		Quaternion aim_dir = transform.rotation * yawObj.transform.rotation * target_rot;
		pitchObj.transform.rotation = Quaternion.Slerp(pitchObj.transform.rotation, aim_dir, (Time.deltaTime*5.0f));
	}	
	
	
	private bool is_firing;	
	
	
	void Attack()
	{
		// is_firing latches, so Fire runs once per acquired target; Stop runs on every frame
		// without one.
		if(currentTarget && !is_firing)
		{
			is_firing = true;
			
			fxController.Fire();
		}
		
		if(!currentTarget)
		{
			is_firing = false;
			
			fxController.Stop();						
		}
	}
}
