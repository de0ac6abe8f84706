/*
 * Runs the level's loading sequence: while terrain chunks generate, it animates a ship, drives a
 * progress bar and the time of day, and moves a temporary collider across the world. Once enough
 * chunks exist, it freezes time, waits for any button, spawns the player and starts the tutorial.
 * The three coroutines started together share the animating flag and the terrain's active chunk
 * count. In the editor, both waits are skipped unless debugStartupInEditor is set.
 */
using UnityEngine;
using System.Collections;

public class LevelStartingOnShip : MonoBehaviour {

	public bool debugStartupInEditor;

	[Header("Motwort Avatar")]
	public GameObject avatarToHide;

	[Header("Player to Instantiate")]
	public GameObject playerPrefab;
	public Transform playerSpawnPoint;
	public Transform playersGroup;
	public ToggleTargetCam camToggle;
	public TutorialManager tutorialManager;

	[Header("Loading Progress Bar")]
	public GameObject loadingPanel;
	public HUDBar progressBar;
	TerrainManager terrain;

	InputControl input;

	[Header("Loading Done")]
	public GameObject progress;
	public GameObject ready;

	[Header("Ship Effects")]
	bool animating;
	public Transform leftWheel;
	public Transform rightWheel;
	public GameObject shipParticles;

	[Header("Ship Animation")]
	public Transform shipRoot;
	Vector3 shipStartPos;
	public float percentAlongRoute;
	public TimeOfDay timeOfDay;
	float timeVel;

	float numChunkBeforeStart = 600;
	float wheelSpeed = 150;

	void Awake() {
		input = InputControl.instance;
	}

	void Start() {
		terrain = TerrainManager.instance;
		progressBar.Init(0, numChunkBeforeStart);
		progress.SetActive(true);
		ready.SetActive(false);
		// SpawnPlayerOnShip must start first because it sets animating before its first yield. In
		// the editor path it clears the flag before yielding, so the wheels never turn and the
		// particles switch off at once.
		StartCoroutine(SpawnPlayerOnShip());
		StartCoroutine(AnimateShip());

		StartCoroutine(CollisionWall());
	}

	IEnumerator SpawnPlayerOnShip() {
		timeOfDay.manualOverrideTime = true;
		timeOfDay.timeOfDay = 0.63f;

		loadingPanel.SetActive(true);
		animating = true;
		shipStartPos = shipRoot.position;
		if(!Application.isEditor || debugStartupInEditor) {
			// The ship starts 300 units back and creeps forward at 5 units per second, snapping
			// back when within 50 of its resting spot, so it loops over 250 units (about 50
			// seconds) until loading ends.
			shipRoot.position = shipStartPos + new Vector3(-300, 0, 0);
			while(true) {
				float progress = terrain.chunks_active.Count;
				shipRoot.position = shipRoot.position + new Vector3(Time.deltaTime * 5f, 0, 0);
				if(shipRoot.position.x >= (shipStartPos.x - 50f)) {
					shipRoot.position = shipStartPos + new Vector3(-300, 0, 0);
				}

				progressBar.Update(progress);
				// The time of day eases from 0.63 toward the bar's percent, so the light follows
				// load progress.
				timeOfDay.timeOfDay = Mathf.SmoothDamp(timeOfDay.timeOfDay, progressBar.GetPercentProgress(), ref timeVel, 0.25f);

				if(progress < numChunkBeforeStart) {
					yield return null;
				}
				else {
					break;
				}
			}
		}

		animating = false;
		shipRoot.position = shipStartPos;
		// At timeScale 0 the yield-null loop below still runs every frame; time is restored before
		// the WaitForSeconds calls, which use scaled time and would otherwise never finish.
		Time.timeScale = 0f;
		this.progress.SetActive(false);
		ready.SetActive(true);

		if(!Application.isEditor || debugStartupInEditor) {
			while(true) {
				if(input.usePress || input.confirmPress || input.cancelPress || input.mouseLeftButtonPress) {
					break;
				}
				yield return null;
			}
		}

		loadingPanel.SetActive(false);
		Time.timeScale = 1f;

		ArgonMain.instance.forceStationary = true;
		GameObject playerObj = Instantiate(playerPrefab, playerSpawnPoint.position, Quaternion.identity) as GameObject;
		playerObj.SetActive(true);
		playerObj.transform.parent = playersGroup;
		FPSPlayer player = playerObj.GetComponentInChildren<FPSPlayer>();
		camToggle.fpsCam = player.fpsCamTransform.gameObject;
		camToggle.target = ToggleTargetCam.TargetCameraEnum.FPS;

		timeOfDay.timeOfDay = 0f;
		timeOfDay.manualOverrideTime = false;

		yield return new WaitForSeconds(1.5f);
		avatarToHide.SetActive(false);
		Ship.instance.SetFurnaceOff();

		tutorialManager.gameObject.SetActive(true);
		tutorialManager.StartTutorial();

		yield return new WaitForSeconds(0.5f);
		player.wandManager.StartCoroutine(player.wandManager.SelectSpellAtStartUp());
		ArgonMain.instance.forceStationary = false;
		ArgonMain.instance.hudPanel.SetActive(true);
		ArgonMain.instance.loading = false;
	}

	IEnumerator AnimateShip() {
		shipParticles.BroadcastMessage("TurnOn");
		while(animating) {
			leftWheel.Rotate(Time.smoothDeltaTime * wheelSpeed, 0, 0);
			rightWheel.Rotate(Time.smoothDeltaTime * wheelSpeed, 0, 0);
			yield return null;
		}
		shipParticles.BroadcastMessage("TurnOff");

	}

	IEnumerator CollisionWall() {

		GameObject loadingWall = new GameObject("loadingWall");
		loadingWall.layer = LayerMask.NameToLayer("PlayerFloor");
		BoxCollider collider = loadingWall.AddComponent<BoxCollider>();
		// The box spans the whole world extents and is centred on half of them, so it covers from
		// the origin to the far corner.
		collider.size = terrain.wsWorldExtents;

		Vector3 worldCenter = terrain.wsWorldExtents * 0.5f;
		loadingWall.transform.position = worldCenter;

		int lastLayer = 0;
		float chunksPerLayer = terrain.chunksAlongX;
		float layerWidth = terrain.data.chunkSize.x;
		while(true) {

			int chunksGenerated = terrain.chunks_active.Count;
			// Float division truncated by the cast: with 10 chunks along X, 25 active chunks give
			// layer 2, so the wall shifts two chunk widths along x.
			int currentLayer = (int) (chunksGenerated / chunksPerLayer);
			if(currentLayer != lastLayer) {
				loadingWall.transform.position = worldCenter + new Vector3(currentLayer * layerWidth, 0, 0);
				lastLayer = currentLayer;
			}

			// Stops once every chunk of the world is active, then removes the wall.
			if(chunksGenerated < terrain.data.numChunks)
				yield return null;
			else
				break;
		}

		Destroy(loadingWall);
	}

}
