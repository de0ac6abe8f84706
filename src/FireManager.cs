using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// Runs the spreading voxel effects (fire, acid, ...) set up in the inspector, one
/// VoxelEffectSystem per type. StartNewSystem lights the surface voxel nearest a point; every burning
/// voxel spreads to its surface neighbours after spreadSpeed seconds while the system is still
/// spreading, burns out after its own life time, carries a pooled effect object, and hurts the
/// Damageables standing in it every timePerDamage seconds (unless they shrug that type off).
/// </summary>
public class FireManager : MonoBehaviour {
	public static FireManager instance;

	[Header("Effect Systems")]
	public List<VoxelEffectSystem> systems;
	public int maxBlocksPerSystem = 100;

	private List<ActiveSystem> activeSystems = new List<ActiveSystem>();
	private List<BlockEffect> blocks = new List<BlockEffect>();
	private List<Damageable> damaged = new List<Damageable>();
	private TerrainManager terrain;

	void Awake () {
		instance = this;
		for (int i = 0; i < systems.Count; i++) {
			systems[i].activeBlocks = new Dictionary<IntVec3, BlockEffect>();
			GameObject audio = new GameObject(systems[i].type + " audio");
			audio.transform.parent = transform;
			systems[i].loopFader = SoundUtils.AddLoopFader(audio, systems[i].loopClip, true, 1f, 2f);
		}
	}

	void Start () {
		terrain = TerrainManager.instance;
	}

	/// <summary>
	/// Grass, foliage and wood burn; rock, sand, ice and the like do not.
	/// </summary>
	public static bool IsFlammable (byte mat) {
		return Vox.grass[mat] || Vox.transparent[mat] || mat == (byte)Vox.mat.WOOD || mat == (byte)Vox.mat.DARK_WOOD;
	}

	public void StartNewSystem (Vector3 pos, VoxelEffectType type) {
		VoxelEffectSystem system = systems.Find(s => s.type == type);
		IntVec3 voxel;
		if (system == null || !terrain.FindClosestSurfaceBlock(terrain.WorldSpaceToWorldVoxel(pos), 2, out voxel)) return;

		ActiveSystem active = new ActiveSystem(pos, system.totalLifeTime, type);
		activeSystems.Add(active);
		system.loopFader.transform.position = pos;
		Ignite(system, voxel, Time.time + system.totalSpreadTime, Time.time + system.totalLifeTime);
	}

	/// <summary>
	/// Lights one voxel unless it already burns in this system, is air or buried, or cannot burn.
	/// </summary>
	private void Ignite (VoxelEffectSystem system, IntVec3 voxel, float spreadUntil, float burnUntil) {
		if (system.activeBlocks.ContainsKey(voxel) || system.activeBlocks.Count >= maxBlocksPerSystem) return;
		byte mat = terrain.GetWorldVoxel(voxel);
		if (mat == (byte)BLOCKTYPE.AIR || !terrain.IsWorldVoxelOnSurface(voxel)) return;
		if (system.onlyFlammableBlocks && !IsFlammable(mat)) return;

		BlockEffect b = new BlockEffect();
		b.system = system;
		b.voxel = voxel;
		b.voxelMat = mat;
		b.onFrontier = true;
		b.timeLeft = Random.Range(system.minLifeTime, system.maxLifeTime);
		b.spreadExpirationTime = spreadUntil;
		b.totalExpirationTime = burnUntil;
		b.collisionCenter = terrain.WorldVoxelToWorldSpace(voxel) + Vector3.up * terrain.voxelSize;
		b.gameObject = ObjectPool.instance.GetObjectFromPool(system.pooledObj, b.collisionCenter - Vector3.up * terrain.voxelSize * 0.5f, true);
		system.activeBlocks.Add(voxel, b);
	}

	void Update () {
		for (int i = activeSystems.Count - 1; i >= 0; i--) {
			activeSystems[i].timeLeft -= Time.deltaTime;
			if (activeSystems[i].timeLeft <= 0f) activeSystems.RemoveAt(i);
		}
		for (int i = 0; i < systems.Count; i++) UpdateSystem(systems[i]);
	}

	private void UpdateSystem (VoxelEffectSystem system) {
		// A copy, so spreading and burning out can change the table while it is walked.
		blocks.Clear();
		blocks.AddRange(system.activeBlocks.Values);
		system.loopFader.play = blocks.Count > 0;
		if (blocks.Count == 0) return;

		for (int i = 0; i < blocks.Count; i++) {
			BlockEffect b = blocks[i];
			b.timeSinceStart += Time.deltaTime;
			b.timeLeft -= Time.deltaTime;

			if (b.onFrontier && b.timeSinceStart >= system.spreadSpeed) {
				b.onFrontier = false;
				if (Time.time < b.spreadExpirationTime) {
					for (int x = -1; x <= 1; x++)
					for (int y = -1; y <= 1; y++)
					for (int z = -1; z <= 1; z++) {
						Ignite(system, b.voxel + new IntVec3(x, y, z), b.spreadExpirationTime, b.totalExpirationTime);
					}
				}
			}

			if (b.timeLeft <= 0f || Time.time >= b.totalExpirationTime || terrain.GetWorldVoxel(b.voxel) == (byte)BLOCKTYPE.AIR) {
				b.turnedOff = true;
				if (b.gameObject != null) ObjectPool.instance.AddObjectToPool(system.pooledObj, b.gameObject);
				system.activeBlocks.Remove(b.voxel);
			}
		}

		system.timeSinceDamageApplied += Time.deltaTime;
		if (system.timeSinceDamageApplied < system.timePerDamage) return;
		system.timeSinceDamageApplied = 0f;
		DamageStanding(system);
	}

	/// <summary>
	/// Each Damageable inside any burning voxel of the system is hurt once per tick.
	/// </summary>
	private void DamageStanding (VoxelEffectSystem system) {
		damaged.Clear();
		foreach (BlockEffect b in system.activeBlocks.Values) {
			Collider[] hits = Physics.OverlapSphere(b.collisionCenter, terrain.voxelSize, DamageManager.instance.allDamageable);
			for (int i = 0; i < hits.Length; i++) {
				Damageable d = Damageable.FindDamageable(hits[i]);
				if (!d || damaged.Contains(d)) continue;
				if (system.damage.type == DamageType.FIRE && !d.takeSpreadFireDmg) continue;
				if (system.damage.type == DamageType.ACID && !d.takeSpreadAcidDmg) continue;
				damaged.Add(d);
				d.AddDamage(system.damage);
			}
		}
	}
}
