using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton set in Awake; the last Ship to wake wins, so only one Ship should exist per level.
/// </summary>
public class Ship : MonoBehaviour {
	public static Ship instance;

	[HeaderAttribute("Hide at Night")]
	public TimeOfDay timeOfDay;
	public AudioClip hideClip;
	public GameObject hidingMotwort;

	// Properties
	private bool hiding = false;	// this object is hiding? This prevents the ability to hide twice
	// Interface
	public ToggleTargetCam toggleCam;

	[HeaderAttribute("Spawn Points")]
	public GameObject spawnPoint;	// ship spawn point
	public GameObject hidingPoint;	// ponit where the player spawns when hiding in the ship

	[HeaderAttribute("Furnace")]
	public bool furnaceOn = false;
	public ParticleSystem smoke;
	public Material furnaceMaterial;	// the material of the light
	public InteractableItem furnaceInteractable;
	public Light shipLight;
	public AudioClip fillFurnaceClip;
	private float fillFurnaceVol = 1f;
	public AudioClip stopFurnaceClip;
	private float stopFurnaceVol = 1f;
	AudioSource source;
	public AudioClip engineLoopClip;
	private float engineLoopVol = 0.8f;
	AudioLoopFader loopFader;

	[HeaderAttribute("LOD Cloth")]
	public Camera main;
	public Cloth clothComponent;
	[HeaderAttribute("Hide Meshes")]
	public GameObject[] meshesToHide;
	public float lodDistSq = 4000f;
	int skipFrames = 60;
	int frames = 0;
	bool loding = false;

	[HeaderAttribute("Animation")]
	public Transform animationRoot;
	public float offset = 0f;
	// sin position
	[HeaderAttribute("Vertical Sin Wave")]
	public float magnitude = 2f;
	public float frequency = 1f;

	// Sin rotation Z
	[HeaderAttribute("Anim Rotate Z")]
	public float rzMagnitude = 2f;
	public float rzFrequency = 1f;

	// Sin rotation X
	[HeaderAttribute("Anim Rotate X")]
	public float rxMagnitude = 2f;
	public float rxFrequency = 1f;
	Vector3 position = new Vector3();
	Vector3 rotation = new Vector3();

	void Awake() {
		instance = this;

		// The engine loop lives on the furnace object so its sound comes from the furnace, capped
		// at 45 units of hearing distance below.
		loopFader = SoundUtils.AddLoopFader(furnaceInteractable.gameObject, engineLoopClip, true, 2f, 3f);
		loopFader.maxVolume = engineLoopVol;
		loopFader.loopingSource.maxDistance = 45f;

		source = SoundUtils.AddAudioSource(gameObject, false);
	}

	void Start() {
		// Base pose captured once; Animate offsets from it every frame, so moving the ship's local
		// transform later will not shift the bobbing centre.
		position = transform.localPosition;
		rotation = transform.localEulerAngles;

		hidingMotwort.SetActive(false);

		// Ships start fueled. The fill clip is suppressed for the first 2 seconds after level load
		// so this start-up call stays silent.
		SetFurnaceOn();
	}

	void Update() {
		// LOD
		LOD();

		// Animate
		Animate();
	}

	public void SetFurnaceOff() {
		furnaceOn = false;

		source.PlayOneShot(stopFurnaceClip, stopFurnaceVol);
		smoke.emissionRate = 0;
		furnaceMaterial.color = Color.black;
		loopFader.play = false;
		shipLight.enabled = false;

		// Re-enabling the interactable is what lets the player refuel; SetFurnaceOn disables it
		// again.
		furnaceInteractable.enabled = true;
	}

	void SetFurnaceOn() {
		furnaceOn = true;

		if (Time.timeSinceLevelLoad > 2f) {
			source.PlayOneShot(fillFurnaceClip, fillFurnaceVol);
		}

		loopFader.play = true;

		furnaceInteractable.enabled = false;
		smoke.emissionRate = 10;
		shipLight.enabled = true;
	}

	public void FillFurnace() {
		var inventory = LocalPlayerRegistry.instance.player.GetComponent<PlayerInventory>();
		// Costs exactly one fuel; on failure nothing changes but the message.
		if (inventory.ConsumeResourceIfEnough(Collectables.SHIP_FUEL, 1)) {
			SetFurnaceOn();
			HUDNotifications.instance.AddMessage("Furnace is fueled.", true);
		}
		else {
			HUDNotifications.instance.AddMessage("Requires 1 Ship Fuel (Craft from Bitumen + Spirit Dust)", false);
		}
	}

	public void HideTillMorning() {
		float time = timeOfDay.timeOfDay;
		// Hiding is allowed only while timeOfDay is strictly between 0.51 and 0.95, e.g. 0.6
		// passes, 0.5 and 0.96 fail.
		bool moonUp = time > 0.51f && time < 0.95f;
		if (!hiding && !moonUp) {
			HUDNotifications.instance.AddMessage("I cannot hide till the moon is up.", false);
			return;
		}
		// The hiding flag blocks a second coroutine while one is still running.
		if (!hiding) {
			StartCoroutine(WaitTillMorning());
		}
	}

	/// <summary>
	/// Order matters: invincibility and input lock come before the fade so nothing can hurt or move
	/// the player while hidden. Every flag set here is cleared at the end, so stopping this
	/// coroutine early would leave the player invincible, locked and with the UI hidden.
	/// </summary>
	IEnumerator WaitTillMorning() {
		hiding = true;
		ArgonMain.instance.hiding = true;
		source.PlayOneShot(hideClip, 1f);

		// make immune
		LocalPlayerRegistry.instance.player.damageable.invincible = true;
		// lock player
		ArgonMain.instance.forceStationary = true;
		// fade to black, hide UI, and hide player
		ArgonMain.instance.StartFadeToBlack();
		ArgonMain.instance.SetUIVisible(false);
		// Waits for the fade to black before teleporting, so the jump is not seen.
		yield return new WaitForSeconds(2.2f);
		// move the player to the ship hiding feet spawn, a little above the loaded turf position
		PlayerTeleporter.instance.TeleportPlayerToShipHatch();
		// Deactivates the player's parent object, hiding the whole player rig until the flower
		// phase ends.
		LocalPlayerRegistry.instance.player.transform.parent.gameObject.SetActive(false);
		ArgonMain.instance.StartFadeFromBlack();
		// switch to hiding third-person camera, just to save on render cost if using FPS camera?
		toggleCam.target = ToggleTargetCam.TargetCameraEnum.HIDING;
		// after small wait fade to black again
		yield return new WaitForSeconds(2.5f);
		ArgonMain.instance.StartFadeToBlack();
		// wait for COMPLETE black
		yield return new WaitForSeconds(2.5f);
		ArgonMain.instance.StartFadeFromBlack();
		// despawn all creatures near ship
		EnemyManager.instance.DeSpawnAllEnemiesNearby(LocalPlayerRegistry.instance.player.transform.position);
		// time skip
		timeOfDay.timeOfDay = 0.01f;
		// turn on flower
		hidingMotwort.SetActive(true);
		// immediately activate FPS reset for scope reset conflict

		LocalPlayerRegistry.instance.player.playerCam.SetCameraToGoalPosition();
		toggleCam.target = ToggleTargetCam.TargetCameraEnum.FPS;
		// show flower
		yield return new WaitForSeconds(2f);
		hidingMotwort.SetActive(false);
		yield return new WaitForSeconds(.5f);
		// player reappears above ship
		LocalPlayerRegistry.instance.player.transform.parent.gameObject.SetActive(true);
		// vulnerable
		LocalPlayerRegistry.instance.player.damageable.invincible = false;
		// Hiding through the night empties the player's stomach as a cost.
		LocalPlayerRegistry.instance.player.SetStomachEmpty();
		// unlock player
		ArgonMain.instance.forceStationary = false;
		ArgonMain.instance.SetUIVisible(true);
		HUDNotifications.instance.AddMessageDelayed("My dreams were chilling.", true, 2f);
		hiding = false;
		ArgonMain.instance.hiding = false;
	}

	/// <summary>
	/// Checks distance only every skipFrames frames (60 by default). Cloth and meshes toggle only
	/// when the state flips, not on every check.
	/// </summary>
	void LOD() {
		frames++;
		if (frames % skipFrames != 0) {
			return;
		}

		float sqrDist = (main.transform.position - transform.position).sqrMagnitude;
		// lodDistSq is a squared distance, so the default 4000 switches at about 63 units.
		if (loding != (sqrDist > lodDistSq)) {
			loding = !loding;
			clothComponent.enabled = !loding;
			for (int i=0; i< meshesToHide.Length; i++) {
				meshesToHide[i].SetActive(!loding);
			}
		}
	}

	void Animate() {
		// Bob amplitude is magnitude, period is 2π/frequency seconds; offset shifts the centre.
		float sin = Mathf.Sin(Time.timeSinceLevelLoad * frequency) * magnitude;
		animationRoot.localPosition = position + new Vector3(0f, sin + offset, 0f);

		rotation.x = Mathf.Sin(Time.timeSinceLevelLoad * rxFrequency) * rxMagnitude;
		rotation.z = Mathf.Sin(Time.timeSinceLevelLoad * rzFrequency) * rzMagnitude;
		// Only x and z are overwritten, so the y angle stays as captured in Start.
		animationRoot.localEulerAngles = rotation;
	}
}
