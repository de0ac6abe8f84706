using UnityEngine;
using radium;

/// <summary>
/// Moves root along paths from the terrain pathfinder, one step every skipFrames frames, and turns
/// it toward the path tangent.
/// </summary>
public class VoxelMovement : MonoBehaviour {

	[Header("Object to Move Along Path")]
	public Transform root;
	public PathSettings pathSettings;

	[Header("Movement Settings")]
	public float movementSpeed = 0.1f; // units per second
	public float turningSpeed = 5f; // degrees per second
	int skipFrames = 4; // update only every this many frames (useful at far LODs to improve framerate)
	public bool controlOrientation = true;
	public bool moveToTarget = true;
	public bool orientToPath = true;
	/// <summary>
	/// Compared against a squared distance, so 2 means a re-path once the target moves more than
	/// about 1.41 units.
	/// </summary>
	public float maxTargetDelta = 2f;

	/// <summary>
	/// Random frame offset so that many movers don't all update on the same frame.
	/// </summary>
	int randFrame;
	float skippedDeltaTime;

	[Header("Movement State Variables")]
	public bool isMoving;
	public float distanceAlongPath;
	public Vector3 target;
	public Vector3 targetFacing;
	public bool halted;
	Vector3 prevTarget;

	bool blendingToStart;

	[HideInInspector] public Vector3 tangent; // read current tangent
	Vector3 normal = Vector3.up;  // read current normal if pathSettings.pathSurface == PathSurface.Sticky
	[HideInInspector] public byte orientation = 2;
	IntVec3 block;

	// current path
	VoxelPathBase path;
	VoxelPathFlat pathFlat;
	VoxelPathSticky pathSticky;

	// reference to pathfinder
	VoxelPathfinder pathfinder;

	// reference to terrain
	TerrainManager terrain;

	void Start () {
		terrain = TerrainManager.instance;
		pathfinder = terrain.pathfinder;
		target = root.position;
		randFrame = UnityEngine.Random.Range(1, 100);

		// Collision must be loaded before a path object is built from these settings.
		pathSettings.LoadCollision();

		if (pathSettings.pathSurface == PathSettings.PathSurface.FLAT || pathSettings.pathSurface == PathSettings.PathSurface.FLYING) {
			pathFlat = new VoxelPathFlat(pathSettings);
			path = pathFlat;
		}
		else {
			pathSticky = new VoxelPathSticky(pathSettings);
			path = pathSticky;
			
			// adjust position down 1 world space unit
			Vector3 p = root.position;
			p.y -= terrain.data.voxelSize;
			root.position = p;
			block = terrain.WorldSpaceToWorldVoxel(root.position);
		}
	}

	void Update () {
		// Time builds up over skipped frames, so each real update moves as far as all the frames
		// it stands for. For example, with skipFrames 4 at 60 fps, each update gets about 0.067 s.
		skippedDeltaTime += Time.deltaTime;
		if (((Time.frameCount + randFrame) % skipFrames) != 0) {
			return; // skip everything below this line
		}

		UpdatePathAnimation(skippedDeltaTime);

		UpdateOrientation(skippedDeltaTime);

		// Reset only after a real update, or the skipped time would be lost or counted twice.
		skippedDeltaTime = 0f;

	}

	void UpdatePathAnimation (float deltaTime) {
		// handle enqueueing new path request if necessary
		float deltaFromLastTarget = (target - prevTarget).sqrMagnitude;
		// A new request resets progress to the path start and blends there first, because the new
		// path may not begin at the current position.
		if (deltaFromLastTarget > maxTargetDelta) {
			if (pathSettings.pathSurface == PathSettings.PathSurface.FLAT || pathSettings.pathSurface == PathSettings.PathSurface.FLYING) {
				pathfinder.QueuePathFromStartToEnd(pathFlat, root.position, target);
			}
			else {
				pathfinder.QueuePathFromStartToEnd(pathSticky, block, orientation, target);
			}
			blendingToStart = true;
			distanceAlongPath = 0f;
			halted = false;
			// Storing the target here means only a later move past the threshold queues the next
			// path.
			prevTarget = target;
		}

		// first, handle blending to start of new path
		BlendToStartOfPath(deltaTime);

		// move along current path. turn off isMoving flag if we're blending to a new starting point (it does it's own isMoving flag setting)
		if (path.updatesInProgress == 0 && !blendingToStart && !halted && moveToTarget) {
			distanceAlongPath += deltaTime * movementSpeed;
			// GetPosition also writes halted, which stops further motion once the path end is
			// reached.
			root.position = path.GetPosition(distanceAlongPath, out tangent, out normal, out block, out orientation, out halted);

			if (orientToPath) {
				targetFacing = tangent;
			}
			isMoving = true;
		}
		else {
			isMoving = false;
		}
	}

	void UpdateOrientation (float deltaTime) {
		if (controlOrientation == false) return;

		if (pathSettings.pathSurface == PathSettings.PathSurface.FLAT || pathSettings.pathSurface == PathSettings.PathSurface.FLYING) {
			// Get flat to face tangent direction
			targetFacing.y = 0f;
			float step = turningSpeed * deltaTime;
			Vector3 newDir = Vector3.RotateTowards(root.forward, targetFacing, step, 0.0f);
			root.rotation = Quaternion.LookRotation(newDir);
		}
		else {
			// Move and rotate according to current segment direction and normal
			float step = turningSpeed * deltaTime;
			Vector3 newDir = Vector3.RotateTowards(root.forward, targetFacing, step, 0.0f);
			Vector3 newNormal = Vector3.RotateTowards(root.up, normal, step, 0.0f);
			root.rotation = Quaternion.LookRotation(newDir, newNormal);
		}
	}



	/// <summary>
	/// Slides the root at movement speed to the new path start, and ends the blend within 0.01
	/// units of it.
	/// </summary>
	void BlendToStartOfPath (float deltaTime) {
		if (!blendingToStart) return;

		if (path.updatesInProgress == 0 && moveToTarget == true) {
			Vector3 start = path.GetStartPosition();
			float d = movementSpeed * deltaTime;
			root.position = Vector3.MoveTowards(root.position, start, d);

			float dist = (start - root.position).magnitude;
			if (dist < 0.01f) {
				blendingToStart = false;
			}
		}

	}

	/// <summary>
	/// Larger values save frame time, and the accumulated delta keeps the speed unchanged.
	/// </summary>
	public void SetSkipFrames (int numFramesToSkip) {
		skipFrames = numFramesToSkip;
	}
}
