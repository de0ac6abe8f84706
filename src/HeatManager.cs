using UnityEngine;
using System.Collections.Generic;
using radium;

/// <summary>
/// Keeps the temperature of heated surface voxels. Each hot voxel carries a pooled SCORCH_FLAME
/// (InfernoBlock) that glows and smokes while hot and burns whatever stands on it. Heat cools
/// over time; a voxel crossing the ignition temperature may start a fire. TerrainManager
/// caches the instance in its Start, so it is set in Awake.
/// </summary>
public class HeatManager : MonoBehaviour {
	public static HeatManager instance;

	[Header("Temperature")]
	public float maxTemperature = 10f;
	public float coolingPerSecond = 1f;
	public int maxHotBlocks = 150;

	[Header("Burn What Stands On Hot Ground")]
	public Damage damage = new Damage(5f, DamageType.FIRE);
	public float timePerDamage = 0.5f;

	[Header("Start Fire")]
	public float ignitionTemperature = 6f;
	[Range(0f, 1f)]
	public float ignitionChance = 0.25f;
	public VoxelEffectType fireType = VoxelEffectType.FIRE;

	private Dictionary<IntVec3, InfernoBlock> hotBlocks = new Dictionary<IntVec3, InfernoBlock>();
	private List<IntVec3> toCool = new List<IntVec3>();
	private Dictionary<Damageable, float> burning = new Dictionary<Damageable, float>();
	private float timeSinceDamage;
	private TerrainManager terrain;

	void Awake () {
		instance = this;
	}

	void Start () {
		terrain = TerrainManager.instance;
	}

	/// <summary>
	/// Heats the voxels within radius of pos, amount at the centre falling off linearly to the edge.
	/// TerrainManager.AddHeatToBlock drops voxels that are outside the world or air.
	/// </summary>
	public void AddHeatToArea (Vector3 pos, float amount, int radius) {
		IntVec3 centre = terrain.WorldSpaceToWorldVoxel(pos);
		for (int x = -radius; x <= radius; x++)
		for (int y = -radius; y <= radius; y++)
		for (int z = -radius; z <= radius; z++) {
			float dist = Mathf.Sqrt(x * x + y * y + z * z);
			if (dist > radius) continue;
			terrain.AddHeatToBlock(centre + new IntVec3(x, y, z), amount * (1f - dist / (radius + 1)));
		}
	}

	/// <summary>
	/// Called back by TerrainManager.AddHeatToBlock for a solid voxel. Buried voxels take no heat.
	/// </summary>
	public void HeatUpBlock (IntVec3 wsVoxel, float heat) {
		InfernoBlock block;
		if (!hotBlocks.TryGetValue(wsVoxel, out block)) {
			if (hotBlocks.Count >= maxHotBlocks || !terrain.IsWorldVoxelOnSurface(wsVoxel)) return;
			GameObject obj = ObjectPool.instance.GetObjectFromPool(PooledType.SCORCH_FLAME,
				terrain.WorldVoxelToWorldSpace(wsVoxel) + Vector3.up * terrain.voxelSize * 0.5f, true);
			if (obj == null) return;
			block = obj.GetComponent<InfernoBlock>();
			block.voxel = wsVoxel;
			block.temperature = 0f;
			hotBlocks.Add(wsVoxel, block);
		}

		float before = block.temperature;
		block.temperature = Mathf.Min(maxTemperature, before + heat);
		if (before < ignitionTemperature && block.temperature >= ignitionTemperature
			&& FireManager.instance != null && Random.value < ignitionChance) {
			FireManager.instance.StartNewSystem(block.transform.position, fireType);
		}
	}

	/// <summary>
	/// Every timePerDamage seconds each Damageable standing on hot voxels is burnt once, by the
	/// hottest of them, as FireManager hurts once per tick.
	/// </summary>
	void Update () {
		toCool.Clear();
		burning.Clear();
		timeSinceDamage += Time.deltaTime;
		bool tick = timeSinceDamage >= timePerDamage;
		if (tick) timeSinceDamage = 0f;
		foreach (KeyValuePair<IntVec3, InfernoBlock> pair in hotBlocks) {
			InfernoBlock block = pair.Value;
			block.temperature -= coolingPerSecond * Time.deltaTime;
			// A voxel blown away while hot leaves no heat behind.
			if (block.temperature <= 0f || terrain.GetWorldVoxel(pair.Key) == (byte)BLOCKTYPE.AIR) {
				toCool.Add(pair.Key);
				continue;
			}

			float heat = block.temperature / maxTemperature;
			if (block.smoke != null) block.smoke.emissionRate = 10f * heat;
			if (block.mesh != null) block.mesh.enabled = heat > 0.1f;

			if (!tick) continue;
			Collider[] hits = Physics.OverlapSphere(block.transform.position, terrain.voxelSize, DamageManager.instance.allDamageable);
			for (int i = 0; i < hits.Length; i++) {
				Damageable d = Damageable.FindDamageable(hits[i]);
				float hottest;
				if (d && (!burning.TryGetValue(d, out hottest) || heat > hottest)) burning[d] = heat;
			}
		}
		foreach (KeyValuePair<Damageable, float> pair in burning) {
			pair.Key.AddDamage(new Damage(damage.amount * pair.Value, damage.type));
		}

		for (int i = 0; i < toCool.Count; i++) {
			ObjectPool.instance.AddObjectToPool(PooledType.SCORCH_FLAME, hotBlocks[toCool[i]].gameObject);
			hotBlocks.Remove(toCool[i]);
		}
	}
}
