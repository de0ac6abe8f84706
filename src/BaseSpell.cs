using System.Collections.Generic;
using UnityEngine;

public class BaseSpell : MonoBehaviour {
	// components
	[HeaderAttribute("Components")]
	public FPSPlayer player;
	public Wand wandType;
	public Animator wandAnimator;
	public GameObject barrelOrigin;

	// scripts
	[HideInInspector]
	public WandManager wandManager;
	[HideInInspector]
	public Transform mainCamTransform;

	private TerrainManager terrain;
	private AITargetManager targetManager;
	private ArgonHUD hud;
	private ObjectPool pool;
	private LayerMask autoAimMask;

	// Aming data
	[HideInInspector]
	public Vector3 aimVector;
	[HideInInspector]
	public Vector3 aimTargetPos;
	[HideInInspector]
	public Vector3 aimTargetNormal;
	[HideInInspector]
	public Transform aimTargetObj;
	private AITarget aimTargetAI;

	// setting
	public bool isReady = false;

	[HeaderAttribute("Auto Aim Settings")]
	public bool autoAim = true;
	public float maxAutoAimDist = 45f;
	public float autoAimMaxAngle = 30f;
	public float aimDistance = 300f;
	
	// sound
	[HeaderAttribute("Basic Settings")]
	public bool playReadyClip = true;

	void Awake() {
		mainCamTransform = Camera.main.transform;

		wandManager = player.wandManager;

		terrain = TerrainManager.instance;
		targetManager = AITargetManager.instance;
		hud = ArgonHUD.instance;
		pool = ObjectPool.instance;
		// The aim mask combines NPCs, NPC ghosts, voxel terrain and the ship. A missing layer name
		// returns -1, which would shift the mask bits wrongly.
		autoAimMask = 1 << LayerMask.NameToLayer("NPCs");
		autoAimMask |= 1 << LayerMask.NameToLayer("NPCGhosts");
		autoAimMask |= 1 << LayerMask.NameToLayer("VoxelTerrain");
		autoAimMask |= 1 << LayerMask.NameToLayer("Ship");

	}

	/// <summary>
	/// Each call resets the aim to a point aimDistance along the view, then refines it by the view
	/// ray hit and then by auto-aim.
	/// </summary>
	public void UpdateAim() {
		TotalRayCastHit ray_hit = new TotalRayCastHit();
		// Ray start / direction
		Vector3 ray_start = mainCamTransform.position;
		Vector3 cam_dir = mainCamTransform.TransformDirection(Vector3.forward);
		// initial pos 
		aimTargetPos = ray_start + aimDistance * cam_dir;
		aimTargetNormal = cam_dir;
		aimVector = cam_dir;
		// The normal defaults to facing back at the camera; this overwrites the line above.
		aimTargetNormal = -cam_dir;
		aimTargetObj = null;
		aimTargetAI = null;
		// manually target with the view direction and update the object / normal on impact
		if (terrain.TotalRayCast(mainCamTransform.position, cam_dir, aimDistance, out ray_hit, autoAimMask)) {
			aimTargetPos = ray_hit.point;
			//compute the aim vector based on the barrelOrigin
			aimVector = (aimTargetPos - barrelOrigin.transform.position).normalized;
			aimTargetNormal = ray_hit.normal;
		}
		if (!autoAim) {
			hud.currentTarget = null;
			return;
		}
		// auto target the closest AI_TARGET marked NPC in that direction
		List<AITarget> aimTargets = player.aimTargets;
		float da;
		float min_da = float.MaxValue;
		// Fills the player's shared list in place; the contents are replaced on every call.
		targetManager.GetTargetsNearPosition(AITargetsEnum.ENEMY, ray_start, maxAutoAimDist, ref aimTargets);
		foreach (AITarget target in aimTargets) {
			Vector3 targetPos = target.targetTransform.position;
			Vector3 targetDir = (targetPos - ray_start).normalized;
			// check if this fits the criteria for axis direction of attack and composition
			da = Vector3.Angle(targetDir, cam_dir);
			// Skips targets outside the cone or wider than the best so far, so the smallest angle
			// to the view wins.
			if (da > autoAimMaxAngle || da > min_da) {
				continue;
			}
			// check if there is a direct line of sight to that direction
			if (terrain.TotalRayCast(mainCamTransform.position, targetDir, aimDistance, out ray_hit, autoAimMask)) {
				// if physx impact
				if (ray_hit.touchedPhysx && !ray_hit.useVoxelRay) {
					for (int i=0; i < target.colliders.Length; i++) {
						// current target is in the line of sight of the player
						if (target.colliders[i] == ray_hit.physxHit.collider) {
							min_da = da;
							aimTargetPos = ray_hit.point; // set the position on the collider
							aimTargetObj = ray_hit.physxHit.collider.transform;
							aimTargetAI = target;
							// Auto-aim uses the camera-to-target direction, not the barrel
							// direction used for manual hits.
							aimVector = targetDir;
							break;
						}
					}
				}
			}
		}

		// now set the target with the UI
		hud.currentTarget = aimTargetAI;
	}

	public float GetAmmo() {
		if (wandType == Wand.EARTH) { // the earth wand spends adamant
			return player.GetAdamant();
		}
		else if (wandType == Wand.FIRE) {
			return player.GetFlamestone();
		}
		else if (wandType == Wand.ENERGY) {
			return player.GetMana();
		}
		return 0f;
	}

	public bool GetManaFull() {
		// A 0.98 threshold counts nearly full mana as full.
		return player.GetManaPercent() >= 0.98f;
	}

	public void ConsumeAmmo(float ammo) {
		if (wandType == Wand.EARTH) { // the earth wand spends adamant
			player.UseAdamant(ammo);
		}
		else if (wandType == Wand.FIRE) {
			player.UseFlamestone(ammo);
		}
		else if (wandType == Wand.ENERGY) {
			player.UseMana(ammo);
		}
	}

	public void ConsumeAllMana() {
		player.UseAllMana();
	}

	Vector3 GetSpreadVector(float spread) {
		return new Vector3(Random.Range(-spread,spread),Random.Range(-spread,spread),Random.Range(-spread,spread));
	}

	/// <summary>
	/// Side effects run once per volley, so the ammo cost is charged once, not per projectile.
	/// </summary>
	public void FireProjectiles(PooledType projectileType, int count, float spread, int ammo) {
		for (int i = 0; i < count; i++) {
			// spread on fire only
			Vector3 vSpread = GetSpreadVector(spread);

			// Instantiate Particle
			GameObject projGO = pool.GetObjectFromPool(projectileType);
			// Get particle component
			IProjectile[] projectiles = projGO.GetComponentsInChildren<IProjectile>();
			foreach (IProjectile projectile in projectiles) {
				// Fire this particl in the direction of the crosshairs.
				projectile.Fire(barrelOrigin.transform.position, aimTargetPos, aimTargetObj, vSpread, false);
			}
		}
		// fire the side effects
		FireSpellSideEffects(ammo);
	}

	public GameObject FireProjectile(PooledType projectileType, float spread, int ammo) {
		// Get spread
		Vector3 vSpread = GetSpreadVector(spread);
		// Instantiate Particle
		GameObject projGO = pool.GetObjectFromPool(projectileType);
		// Get particle component
		IProjectile[] projectiles = projGO.GetComponentsInChildren<IProjectile>();
		foreach (IProjectile projectile in projectiles) {
			// Fire this particl in the direction of the crosshairs.
			projectile.Fire(barrelOrigin.transform.position, aimTargetPos, aimTargetObj, vSpread, false);
		}
		// fire the side effects
		FireSpellSideEffects(ammo);

		return projGO;
	}

	void FireSpellSideEffects(int ammo) {
		// fire animation
		wandAnimator.SetTrigger("fire");
		// consume ammo
		ConsumeAmmo(ammo);
	}
}
