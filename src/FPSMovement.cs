/*
 * Moves a rigidbody player through grounded, falling, swimming, dead and flying states, registered
 * with a StateMachine in Start. The public Update* and FixedUpdate* methods hold each state's
 * logic and request transitions through that machine. FixedUpdate refreshes the ground and water
 * flags before the machine's physics step, so state logic reads this tick's checks. Built-in
 * gravity is turned off, and AddGravity supplies a custom vector instead. LateUpdate keeps the
 * peak downward speed over recent frames, and ApplyFallDamage turns it into damage.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSMovement : MonoBehaviour
{
	public SmoothMouseLook smoothMouseLook;
	public SmoothCollisionGenerator collisionGenerator;

	[HideInInspector]
	public FPSPlayer player;
	[HideInInspector]
	public Rigidbody body;
	[HideInInspector]
	public CapsuleCollider capsule;
	[HideInInspector]
	public InputControl input;
	ArgonMain main;
	Transform cameraTransform;
	[HideInInspector]
	public AITarget aiTarget;
	TerrainManager terrain;
	[HideInInspector]
	public PlayerAudio playerAudio;
	
	/// <summary>
	/// Smoothed input moves at most 15 units per second, so going from 0 to full input 1 takes
	/// about 1/15 s.
	/// </summary>
	float inputLerpSpeed = 15f;	

	float inputXSmoothed;
	float inputYSmoothed;

	/// <summary>
	/// fallSpeed is the largest downward speed over the current and two previous LateUpdates;
	/// fallSpeed1 and fallSpeed2 hold those earlier samples.
	/// </summary>
	float fallSpeed;
	float fallSpeed1;
	float fallSpeed2;	

	// states
	[HideInInspector]
	public bool moving;
	[HideInInspector]
	public bool touchingGround;
	[HideInInspector]
	public bool nearGround;
	[HideInInspector]
	public bool pressedJumpWhileFalling;
	public bool holdingJump;
	public bool levitating;

	// physics
	public Vector3 pushVelocity;
	[HideInInspector]
	public float moveSpeed = 5.5f;
	[HideInInspector]
	public float swimSpeed = 3f;
	/// <summary>
	/// Caps the horizontal velocity change applied per physics step, on each of x and z.
	/// </summary>
	float maxDeltaVel = 5f;
	[HideInInspector]
	public float diveVelocity = 0f;
	Vector3 gravity = new Vector3 (0f, -50f, 0f);
	Vector3 jumpForce = new Vector3 (0f, 15f, 0f);
	Vector3 jumpHoldForce = new Vector3 (0f, 70f, 0f);
	float levitateSpeed = 70f;
	
	// water
	float waterLevel;
	[HideInInspector]
	public float timeUnderwater = 0f;
	[HideInInspector]
	public bool drowning = false;
	[HideInInspector]
	public float secondsPerDrownDamage = 0f;

	[HideInInspector]
	public bool inWater;
	[HideInInspector]
	public bool belowWater;

	// falling damage
	float minSafeFallSpeed = 40f;
	float maxFallSpeed = 60f;

	// mana
	float jumpManaPerSec = 700f;
	float levitateManaPerSec = 50f;

	// game mechanics
	[HideInInspector]
	public float flyingSpeed = 30f;
	[HideInInspector]
	public float exitVehicleDelay;
	[HideInInspector]
	public bool inVehicle;
	[HideInInspector]
	public float inputX;
	float inputY;
	[HideInInspector]
	public bool godMode;
	public bool flying;

	/// <summary>
	/// Seconds spent below water before drowning damage begins.
	/// </summary>
	float timeToDrown = 10f;

	StateMachine stateMachine;

	LayerMask colMask;

	int jumps;


	// called when player is loaded
	void Awake()
	{
		main = ArgonMain.instance;
		input = InputControl.instance;
		player = GetComponent<FPSPlayer> ();
		body = GetComponent<Rigidbody> ();
		capsule = GetComponent<CapsuleCollider> ();

		cameraTransform = player.fpsCamTransform;

		terrain = TerrainManager.instance;
		aiTarget = GetComponent<AITarget> ();
		playerAudio = PlayerAudio.instance;
	}

	// called when the player's first instantiated
	void Start ()
	{
		// Rotation is frozen so collisions cannot tip the capsule over.
		body.freezeRotation = true;
		body.useGravity = false;

		capsule.radius = 0.5f;

		waterLevel = terrain.waterLevel;

		colMask = (1<<LayerMask.NameToLayer ("PlayerFloor")) | (1<<LayerMask.NameToLayer ("Debris")) | (1<<LayerMask.NameToLayer ("WorldCollision")) | (1<<LayerMask.NameToLayer ("Ship"));

		stateMachine = new StateMachine (this);
		stateMachine.AddState (new PlayerGrounded ());
		stateMachine.AddState (new PlayerFalling ());
		stateMachine.AddState (new PlayerSwimming ());
		stateMachine.AddState (new PlayerDead ());
		stateMachine.AddState (new PlayerFlying ());
	}
	
	void Update ()
	{
		stateMachine.Update ();
	}

	void LateUpdate ()
	{
		// Upward motion counts as zero, so only downward speed is sampled.
		float speedNow = body.velocity.y > 0f ? 0f : Mathf.Abs (body.velocity.y);
		
		// Example: downward speeds of 20, 45 and 10 over three frames give 45, so the frame where
		// landing slows the body still reports the impact speed.
		fallSpeed = Mathf.Max (Mathf.Max (speedNow, fallSpeed1), fallSpeed2);
		fallSpeed2 = fallSpeed1;
		fallSpeed1 = speedNow;
	}
	 
	void FixedUpdate ()
	{
		UpdateCollisionChecks ();
		stateMachine.FixedUpdate ();
	}

	void UpdateCollisionChecks ()
	{
		float radius = capsule.radius;
		Vector3 p1 = transform.position;
		Vector3 p2 = p1;
		// Lowers the second cast point toward the capsule bottom; with height 2 and radius 0.5 it
		// ends 0.4 below p1.
		p2.y = p2.y - capsule.height * 0.5f + radius + 0.1f;
		
		RaycastHit hit;
		// The same cast at two distances, 2 and 0.5, so touchingGround being true implies
		// nearGround is true.
		nearGround = Physics.CapsuleCast (p1, p2, radius, -transform.up, out hit, 2f, colMask);
		touchingGround = Physics.CapsuleCast (p1, p2, radius, -transform.up, out hit, 0.5f, colMask);

		inWater = transform.position.y <= waterLevel;

		// The camera must sit at least 0.02 below the water level to count as submerged.
		belowWater = (cameraTransform.position.y + 0.02f) <= waterLevel;
	}

	public void UpdateGrounded ()
	{
		// Death is checked first so no movement or jump runs on a zero-health frame; godMode skips
		// it.
		if (player.damageable.hitPoints <= 0f && !godMode) {
			stateMachine.TransitionTo (StateLabel.Die);
			return;
		}

		SmoothMovement ();

		// Jumping needs only nearGround, within 2 units, not an actual touch.
		if (nearGround && input.jumpPress) {
			if (godMode) {
				Jump ();
				stateMachine.TransitionTo (StateLabel.Flying);
				return;
			} else {
				Jump ();
				stateMachine.TransitionTo (StateLabel.Falling);
				return;
			}
		}

		if (input.crouchPress) {
			ToggleCrouch ();
		}
		
		float inputMagnitude = new Vector3 (inputX, 0f, inputY).magnitude;
		inputMagnitude = 1f - inputMagnitude;
		inputMagnitude *= inputMagnitude;
		// Friction fades with input: none gives 1.5, half input gives 0.25 * 1.5 = 0.375, full
		// input gives 0.
		float friction = Mathf.Max(0f, inputMagnitude * 1.5f);
		// While jump is held, friction and drag are both zero, so nothing damps the jump.
		friction = input.jumpHold ? 0f : friction;
		this.collisionGenerator.friction = friction;
		body.drag = touchingGround ? 5f : 0f;
		body.drag = input.jumpHold ? 0f : body.drag;

		// Water is checked after the jump test, so a jump from shallow ground goes to Falling
		// instead.
		if (inWater && !godMode) {			
			stateMachine.TransitionTo (StateLabel.Swimming);
			return;
		}

		if (!nearGround) {
			stateMachine.TransitionTo (StateLabel.Falling);
			return;
		}
	}

	public void UpdateFalling()
	{
		if (player.damageable.hitPoints <= 0f && !godMode) {
			stateMachine.TransitionTo (StateLabel.Die);
			return;
		}

		SmoothMovement ();

		if (godMode && input.jumpPress) {
			stateMachine.TransitionTo (StateLabel.Flying);
			return;
		}

		if (nearGround && input.jumpPress) {
			Jump ();
			return;
		}

		// Water is entered only while moving down, so leaping out does not re-enter Swimming at
		// once.
		if (inWater && body.velocity.y < 0f) {
			if (godMode) {
				stateMachine.TransitionTo (StateLabel.Flying);
				return;
			} else {
				stateMachine.TransitionTo (StateLabel.Swimming);
				return;
			}
		}

		if (touchingGround) {
			stateMachine.TransitionTo (StateLabel.Grounded);
			return;
		}
	}

	public float UnderwaterPercentTillDamaged()
	{
		// Reaches 1 at timeToDrown and keeps rising past it while still underwater.
		return timeUnderwater / timeToDrown;
	}

	void SmoothMovement()
	{
		// Forcing stationary zeroes only the targets; the smoothed values still ease back to zero.
		if (main.forceStationary) {
			inputX = 0f;
			inputY = 0f;
		} else {
			inputX = input.moveX;
			inputY = input.moveY;
		}

		inputXSmoothed = Mathf.MoveTowards (inputXSmoothed, inputX, Time.deltaTime * inputLerpSpeed);
		inputYSmoothed = Mathf.MoveTowards (inputYSmoothed, inputY, Time.deltaTime * inputLerpSpeed);
	}

	public void Update2dVelocity ()
	{
		float speed = moveSpeed;

		// Below water uses swimSpeed, wading on ground uses 75 %; the passive multipliers then
		// stack, e.g. Fast with Lightfoot gives 5.5 * 1.25 * 1.25 ≈ 8.6, and flying overrides them
		// all.
		if (belowWater) {
			speed = swimSpeed;
		} else if (inWater && touchingGround) {
			speed = moveSpeed * 0.75f;
		}

		speed *= player.passiveEffects.Fast() ? 1.25f : 1f;
		speed *= player.passiveEffects.Lightfoot() ? 1.25f : 1f;
		speed *= player.passiveEffects.Hungry() ? 0.7f : 1f;
		
		if (flying) {
			speed = flyingSpeed;
		}

		Vector3 newRot = new Vector3 (0f, cameraTransform.localEulerAngles.y, 0f);
		transform.localEulerAngles = newRot;
		
		// The body's world yaw is set to the camera's, so input directions are camera-relative.
		Vector3 newRot2 = new Vector3 (0f, cameraTransform.eulerAngles.y, 0f);
		transform.eulerAngles = newRot2;

		Vector3 horizontalVel = new Vector3 (inputXSmoothed, 0f, inputYSmoothed);

		horizontalVel = transform.TransformDirection (horizontalVel) * speed;
		horizontalVel += pushVelocity;

		// A push decays by 10 per second, so a push of 5 fades in 0.5 s.
		pushVelocity = Vector3.MoveTowards(pushVelocity, Vector3.zero, Time.deltaTime * 10f);
		
		// Vertical change is zeroed so gravity, jumping and swimming keep sole control of y
		// velocity.
		Vector3 deltaVel = horizontalVel - body.velocity;
		deltaVel.x = Mathf.Clamp (deltaVel.x, -maxDeltaVel, maxDeltaVel);
		deltaVel.z = Mathf.Clamp (deltaVel.z, -maxDeltaVel, maxDeltaVel);
		deltaVel.y = 0f;
		
		body.AddForce (deltaVel, ForceMode.VelocityChange);
	}

	public void PushPlayer (Vector3 velocity)
	{
		pushVelocity += velocity;
	}

	public void UpdateSwimming ()
	{
		// Unlike the other states, there is no godMode exception here.
		if (player.damageable.hitPoints <= 0f) {
			stateMachine.TransitionTo (StateLabel.Die);
			return;
		}

		SmoothMovement ();

		// Jumping out works only while the camera is above water.
		if (!belowWater && input.jumpPress) {
			Jump ();
			stateMachine.TransitionTo (StateLabel.Falling);
			return;
		}

		if (belowWater) {
			timeUnderwater += Time.deltaTime;
		} else {
			if (timeUnderwater > 0f && drowning) {
				playerAudio.PlayCatchBreath ();
			}

			timeUnderwater = 0f;
			drowning = false;
		}

		// After 10 s under, 20 bludgeon damage lands each time the counter passes 2 s; that
		// counter keeps its value across surfacing.
		if (timeUnderwater > timeToDrown) {
			drowning = true;
			secondsPerDrownDamage += Time.deltaTime;
			if (secondsPerDrownDamage > 2f) {
				secondsPerDrownDamage = 0f;
				player.damageable.AddDamage (20f, DamageType.BLUDGEON);
			}
		}

		if (!belowWater && touchingGround) {
			stateMachine.TransitionTo (StateLabel.Grounded);
			return;
		}

		if (!inWater) {
			stateMachine.TransitionTo (StateLabel.Falling);
			return;
		}
	}

	public void FixedUpdateSwimming ()
	{
		float yVel = 0f;

		// A dive below -0.1 overrides input and eases toward zero at 150 per second, e.g. -15
		// lasts 0.1 s.
		if (diveVelocity < -0.1f) {
			yVel = diveVelocity;
			diveVelocity += Time.fixedDeltaTime * 150f;
		} else {			
			if (input.jumpHold && belowWater) {
				yVel = swimSpeed;
			} else if (input.crouchHold) {
				yVel = -swimSpeed;
			} else {
				float movePercent = Mathf.Clamp01(inputYSmoothed);

				if (belowWater || smoothMouseLook.inputY < -45f) {
					// Vertical speed scales with look input over 85: forward input 1 with look
					// input 42.5 gives 3 * 0.5 = 1.5.
					yVel = movePercent * (swimSpeed * smoothMouseLook.inputY / 85f);
				}
			}

			float y = cameraTransform.position.y;
			float maxHeight = waterLevel + 0.1f;
			float minHeight = waterLevel - 0.3f;
			// Within 0.1 above to 0.3 below the water level, vertical speed is forced to
			// ±swimSpeed, overriding the value above; crouch holds it down.
			if (y <= maxHeight && y >= minHeight) {
				if (!input.crouchHold && (input.jumpHold || smoothMouseLook.inputY > 0f)) {
					yVel = swimSpeed;
				} else {
					yVel = -swimSpeed;
				}
			}
		}

		Vector3 moveVel = body.velocity;
		moveVel.y = yVel;
		body.velocity = moveVel;
	}

	public void SetGodMode (bool onOff)
	{
		godMode = onOff;

		// Switching godMode off makes no transition here; UpdateFlying moves to Falling once it
		// sees godMode false.
		if (onOff) {
			stateMachine.TransitionTo (StateLabel.Flying);
		}
	}

	public void UpdateFlying ()
	{
		SmoothMovement ();

		if (!godMode) {
			stateMachine.TransitionTo (StateLabel.Falling);
			return;
		}

		if (touchingGround) {
			stateMachine.TransitionTo (StateLabel.Grounded);
			return;
		}
	}

	public void FixedUpdateFlying ()
	{
		// flyUp minus flyDown, times 30, replaces vertical velocity each step.
		float yVel = (input.flyUp - input.flyDown) * flyingSpeed;

		Vector3 moveVel = body.velocity;
		moveVel.y = yVel;
		body.velocity = moveVel;
	}

	public void AddGravity ()
	{
		body.AddForce (gravity, ForceMode.Acceleration);
	}

	public void Jump ()
	{
		if (main.forceStationary) {
			return;
		}

		playerAudio.PlayJumpSound ();

		// Traumatized halves and Strong multiplies by 1.25, so both together give 15 * 0.625 =
		// 9.375.
		float jumpAmount = player.passiveEffects.Traumatized() ? 0.5f : 1f;
		jumpAmount *= player.passiveEffects.Strong() ? 1.25f : 1f;

		body.AddForce (jumpForce * jumpAmount, ForceMode.VelocityChange);
	}

	public void ApplyLevitation ()
	{
		holdingJump = false;
		levitating = false;

		if (main.forceStationary) {
			return;
		}

		// Holding jump before pressedJumpWhileFalling is set buys extra thrust at 700 mana per
		// second. The other branch brakes vertical speed toward zero for 50 mana per second, or 25
		// with Lightfoot, and is unavailable while Hungry. UseMana's result decides whether each
		// effect applies.
		if (!pressedJumpWhileFalling && input.jumpHold) {
			holdingJump = player.UseMana (jumpManaPerSec * Time.fixedDeltaTime);
		} else if (pressedJumpWhileFalling && input.jumpHold && !player.passiveEffects.Hungry()) {
			float levitateCost = levitateManaPerSec;
			if (player.passiveEffects.Lightfoot()) {
				levitateCost *= 0.5f;
			}
			levitating = player.UseMana (levitateCost * Time.fixedDeltaTime);
		}

		if (holdingJump) {
			float jumpMult = player.passiveEffects.Traumatized() ? 0.5f : 1f;
			jumpMult *= player.passiveEffects.Strong() ? 1.15f : 1f;
			jumpMult *= player.passiveEffects.Hungry() ? 0.5f : 1f;
			body.AddForce (jumpHoldForce * jumpMult, ForceMode.Acceleration);
		}

		if (levitating) {
			Vector3 v = body.velocity;
			v.y = Mathf.MoveTowards (v.y, 0f, Time.deltaTime * levitateSpeed);
			body.velocity = v;
		}
	}

	public void ApplyFallDamage()
	{
		// Example: fallSpeed 50 gives (50 - 40) / 20 = 0.5, which becomes (int)22.5 = 22 damage.
		float percentToDeath = (fallSpeed - minSafeFallSpeed) / (maxFallSpeed - minSafeFallSpeed);

		if (inWater) {
			float waterDepth = terrain.GetWaterDepth (player.transform.position);
			// Deep water softens the fall: depth 1.5 halves it, and depth over 3 cancels it.
			percentToDeath *= 1f - (waterDepth / 3f);

			if (waterDepth > 3f) {
				percentToDeath = 0f;
			}
		}

		if (percentToDeath > 0f) {
			// Featherfall cancels every damaging fall, lethal ones included.
			if (player.passiveEffects.Featherfall ()) {
				HUDNotifications.instance.AddMessage("Fall damage resisted!", true);
				return;
			} else if (percentToDeath < 1f) {
				int damage = (int)(45f * percentToDeath);
				player.damageable.AddDamage (damage, DamageType.BLUDGEON);
				
				// Damage of 31 or more, about fallSpeed 53.8 and above, also traumatizes.
				if (damage > 30) {
					player.passiveEffects.TraumatizePlayer ();
				}
			} else {
				player.damageable.Kill ();
			}
		}
	}

	void ToggleCrouch ()
	{
		if (main.forceStationary) {
			return;
		}
	}
}
