/*
 * Drives a boss that clings to a tree. Each frame it reads its Damageable, picks the closest
 * target and turns it into goals that the five states read and act on: a facing, a height on the
 * tree and a 0 or 180 degree spin. While the boss is alive, UpdateAlive refreshes these goals and
 * aims the acid launcher; once hit points reach zero, the machine is moved to Die. Idle hands
 * control to Spin, Aim or Slide when currentSpin, aimAmount or the root height drift from their
 * goals.
 */
using UnityEngine;

public class DarkMotherAI : MonoBehaviour
{
	[Header("Other Components")]
	public Animator animator;
	public AIVision vision;
	public AISpellLauncher acidLauncher;
	public StateMachine state_machine;
	public TerrainCollisionGenerator collisionGenerator;
	public GameObject deathEffect;

	[Header("Movement Limits")]
	public float minHeightOnTree = 35;
	public float maxHeightOnTree = 50;

	[Header("Joints")]
	public Transform root;
	public Transform rootSpin;
	public Transform cog;

	[Header("Mouth Light")]
	public Transform jawJoint;
	public Light mouthLight;

	[Header("Audio")]
	public AIAudio aiAudio;


	[HideInInspector]
	public PotentialTarget current_target;
	Damageable damageable;
	bool initialized;

	[HideInInspector]
	public Quaternion targetAim;
	
	float halfHeight;
	[HideInInspector]
	public float targetHeight;
	[HideInInspector]
	public float targetSpin;
	
	[HideInInspector]
	public float currentSpin;
	[HideInInspector]
	public Vector3 aim;
	[HideInInspector]
	public float aimAmount;

	void Start()
	{
		damageable = GetComponent<Damageable>();

		state_machine = new StateMachine(this);
		state_machine.AddState(new DarkMotherIdle());
		state_machine.AddState(new DarkMotherDie());
		state_machine.AddState(new DarkMotherAim());
		state_machine.AddState(new DarkMotherSlide());
		state_machine.AddState(new DarkMotherSpin());
		
		rootSpin.Rotate(90f, 0f, 0f);
		rootSpin.localPosition = new Vector3(0, 0, 2.5f);
		
		currentSpin = 0;
		
		targetAim = Quaternion.LookRotation( Vector3.forward);
		
		// Midpoint of the allowed height band, 42.5 for the default 35 and 50; targets above it
		// draw the boss down, targets below draw it up.
		halfHeight = minHeightOnTree + (maxHeightOnTree - minHeightOnTree)*0.5f;
		targetHeight = halfHeight;
		
		AddRandomMovement();
	}

	void Update()
	{
		if(damageable.hitPoints>0)
		{
			UpdateAlive();
		}
		else
		{
			state_machine.TransitionTo(StateLabel.Die);
		}

		state_machine.Update();
	}

	private void UpdateAlive()
	{
		TakeDamage();
		
		current_target = vision.GetClosestActiveTarget();
		
		if(current_target != null)
		{
			acidLauncher.firing = current_target.isVisible;
			acidLauncher.targetPos = current_target.target.targetTransform.position;
			
			Vector3 targetPosition = current_target.target.gameObject.transform.position;
			
			aim = targetPosition - root.position;
			aim.y=0;
			aim.Normalize();
			targetAim = Quaternion.LookRotation( aim );
			
			// Keeps 15 units from the target's height on the side toward the band's middle, then
			// clamps. With the defaults, a target at 60 gives 45, and one at 20 gives 35.
			targetHeight = (targetPosition.y >= halfHeight) ? targetPosition.y - 15 : targetPosition.y + 15;
			targetHeight = Mathf.Clamp(targetHeight, minHeightOnTree, maxHeightOnTree);
			
			// snap spin
			targetSpin = targetPosition.y >= targetHeight ? 180.0f : 0.0f;
		}
		else
		{
			acidLauncher.firing = false;
		}
		
		// Signed yaw error between the root's facing and the aim, in units of 45 degrees: 45
		// degrees off gives a magnitude of 1, and Idle starts turning above 0.2, which is 9
		// degrees.
		aimAmount = -GetSignedAngle(root.forward, Vector3.up, aim) / 45.0f;
	}

	/// <summary>
	/// Angle from aim to target, signed by which side of the plane spanned by aim and aimOrtho the
	/// target lies on.
	/// </summary>
	float GetSignedAngle(Vector3 aim, Vector3 aimOrtho, Vector3 target)
	{
		Vector3 cross = Vector3.Cross(aimOrtho, aim);
		float angle = Vector3.Angle(target, aim);
		float sign = Mathf.Sign(Vector3.Dot(target, cross));
		return sign * angle;
	}

	/// <summary>
	/// Picks a random horizontal facing and a height within the band; used at start and when Idle's
	/// wait runs out.
	/// </summary>
	public void AddRandomMovement()
	{
		aim = Random.insideUnitSphere;
		aim.y = 0;
		aim.Normalize();
		
		targetAim = Quaternion.LookRotation( aim );
		
		targetHeight = Random.Range(minHeightOnTree, maxHeightOnTree);
		targetHeight = Mathf.Clamp(targetHeight, minHeightOnTree, maxHeightOnTree);
		
		// snap spin
		targetSpin = transform.position.y <= targetHeight ? 180.0f : 0.0f;
	}

	/// <summary>
	/// Drains Damageable's record each frame, and any damage since the last frame triggers the hit
	/// animation.
	/// </summary>
	void TakeDamage()
	{
		if(damageable.TakeAllDamage() > 0)
		{
			animator.SetTrigger("trigger_hit");
		}
	}

	public void OnDie()
	{
		QuestManager.instance.CompleteQuest(Quest.KILL_SILKEN_MOTHER);
		aiAudio.PlayDeathSound();
		deathEffect.SetActive(true);
		mouthLight.enabled = false;
		acidLauncher.firing = false;
	}
}
