/*
 * Manages a boss summoning circle whose text, quest updates and boss depend on the terrain's
 * current biome. At start, it stamps a platform from a voxel asset into the terrain (except in
 * GASPING_BURROWS), nudges itself by half a voxel and hides its effects. PlayerDetectedNearCircle
 * completes the biome's discovery quest and arms the circle. Once armed, Update shows the effects
 * and enables the interactable while the player is close. SummonBoss then disarms the circle,
 * completes the summon quest and spawns the biome's boss near its landmark under a shield.
 */
using UnityEngine;
using Rewired;
using radium;

public class SummonCircle : MonoBehaviour {
	[Header("Bosses")]
	public GameObject darkTickNest;
	public GameObject silkenMother;
	public GameObject horik;
	public GameObject bloat;
	public GameObject pazuzu;
	public GameObject primeTorment;

	[Header("VFX")]
	public GameObject summonEffects;
	public TextAsset platformVoxelAsset;
	VoxelModel voxelModel;

	bool canSummon;
	bool activated;
	InteractableItem interactable;
	TerrainManager terrain;
	void Awake() {
		terrain = TerrainManager.instance;
	}

	public void Start() {
		interactable = gameObject.GetComponent<InteractableItem>();

		if(terrain.biome != BiomeEnum.GASPING_BURROWS) {
			voxelModel = new VoxelModel();
			voxelModel.LoadVoxels(platformVoxelAsset);
			IntVec3 origin = terrain.WorldSpaceToWorldVoxel(transform.position);
			// The model's voxel positions are offsets from the circle's voxel, lowered two voxels
			// so the platform sits below the circle.
			origin.y -= 2;
			for (int i = 0; i < voxelModel.voxels.Count; i++) {
				terrain.EditTerrain(origin + voxelModel.voxels[i].pos, voxelModel.voxels[i].material);
			}
		}

		Vector3 pos = transform.position; 
		// This half-voxel shift along x happens after the platform is stamped, so it moves only
		// the circle and not the platform.
		pos.x -= terrain.data.voxelSize * 0.5f;
		transform.position = pos;

		switch(terrain.biome) {
		case(BiomeEnum.FLORID_PEAKS):
			interactable.popUpMessage = "Summon The Silken Mother";
			break;
		case(BiomeEnum.GOLDEN_WASTE):
			interactable.popUpMessage = "Summon Horik";
			break;
		case(BiomeEnum.MOTTLED_SLAG):
			interactable.popUpMessage = "Summon Bloat";
			break;
		case(BiomeEnum.SINKING_CLIFFS):
			interactable.popUpMessage = "N/A";
			break;
		case(BiomeEnum.GASPING_BURROWS):
			interactable.popUpMessage = "Summon The Prime Torment";
			break;
		default:
			// Any biome not listed here throws, so Start fails for it.
			throw new UnityException("Unknown biome for summoning in.");
		}

		BroadcastMessage("TurnOff");
	}

	public void Update() {
		if(canSummon) {
			// Checks within radius 1 of the circle. The activated flag makes TurnOn and TurnOff
			// fire only when the state changes, not every frame.
			bool playerNearby = LayerDetector.CheckPlayerNearby(transform.position, 1);
			
			if(!activated && playerNearby) {
				activated = true;
				BroadcastMessage("TurnOn");
				interactable.enabled = true;
			}

			if(activated && !playerNearby) {
				activated = false;
				BroadcastMessage("TurnOff");
				interactable.enabled = false;
			}
		}
	}

	public void PlayerDetectedNearCircle() {
		switch(terrain.biome) {
		case(BiomeEnum.FLORID_PEAKS):
			QuestManager.instance.CompleteQuest(Quest.FIND_PEAK_TREE);
			canSummon = true;
			break;
		case(BiomeEnum.GOLDEN_WASTE):
			QuestManager.instance.CompleteQuest(Quest.FIND_WASTE_TREE);
			canSummon = true;
			break;
		case(BiomeEnum.MOTTLED_SLAG):
			QuestManager.instance.CompleteQuest(Quest.FIND_SLAG_TREE);
			canSummon = true;
			break;
		case(BiomeEnum.SINKING_CLIFFS):
			QuestManager.instance.CompleteQuest(Quest.FIND_CLIFF_TREE);
			canSummon = true;
			break;
		case(BiomeEnum.GASPING_BURROWS):
			QuestManager.instance.CompleteQuest(Quest.SCALE_THE_GREAT_STUMP);
			canSummon = true;
			break;
		default:
			throw new UnityException("Unknown biome for summoning in.");
		}
	}

	public void SummonBoss() {
		// Clearing canSummon first stops Update from toggling the circle; each biome case then
		// completes its summon quest and spawns its boss.
		canSummon = false;
		BroadcastMessage("TurnOff");
		switch(terrain.biome) {
		case(BiomeEnum.FLORID_PEAKS):
			QuestManager.instance.CompleteQuest(Quest.SUMMON_SILKEN_MOTHER);
			SummonSilkenMotherBoss();
			break;
		case(BiomeEnum.GOLDEN_WASTE):
			QuestManager.instance.CompleteQuest(Quest.SUMMON_HORIK);
			SummonHorikBoss();
			break;
		case(BiomeEnum.MOTTLED_SLAG):
			QuestManager.instance.CompleteQuest(Quest.SUMMON_BLOAT);
			SummonBloatBoss();
			break;
		case(BiomeEnum.GASPING_BURROWS):
			QuestManager.instance.CompleteQuest(Quest.SCALE_THE_GREAT_STUMP);
			SummonPrimeTormentBoss();
			break;
		default:
			throw new UnityException("Unknown biome for summoning in.");
		}

	}

	public void SummonSilkenMotherBoss() {
		// The shield is centred on the spirit tree landmark's world position, with 100 passed as
		// its size.
		LandmarkVoxelAssetSet treeInfo = terrain.currentBiome.assets.GetLandmark(VoxelLandmark.SPIRIT_TREE);
		Vector3 pos = terrain.WorldVoxelToWorldSpace(treeInfo.location);
		ShieldManager.instance.SetShieldOn(pos, 100f);

		// SUMMON SILKEN MATRIARCH BOSS
		IntVec3 bosswebLocation = treeInfo.location + treeInfo.asset.keyPoints[1];
		Vector3 bosswebPos = terrain.WorldVoxelToWorldSpace(bosswebLocation);
		GameObject silkenMatriarch = Instantiate(silkenMother, bosswebPos, Quaternion.identity) as GameObject;
		silkenMatriarch.SetActive(true);

		// SUMMON LARGE DARK TICK NEST
		IntVec3 nestLocation = treeInfo.location + treeInfo.asset.keyPoints[0];
		Vector3 nestPos = terrain.WorldVoxelToWorldSpace(nestLocation);
		GameObject darkTickDen = Instantiate(darkTickNest, nestPos, Quaternion.identity) as GameObject;
		darkTickDen.SetActive(true);
	}

	public void SummonHorikBoss() {
		LandmarkVoxelAssetSet treeInfo = terrain.currentBiome.assets.GetLandmark(VoxelLandmark.SPIRIT_TREE);
		Vector3 pos = terrain.WorldVoxelToWorldSpace(treeInfo.location);
		ShieldManager.instance.SetShieldOn(pos, 100f);

		// SUMMON HORIK BOSS
		IntVec3 bossLocation = treeInfo.location + treeInfo.asset.keyPoints[1];
		Vector3 bossPos = terrain.WorldVoxelToWorldSpace(bossLocation);
		GameObject horikBoss = Instantiate(horik, bossPos, Quaternion.identity) as GameObject;
		horikBoss.SetActive(true);
	}

	public void SummonBloatBoss() {
		LandmarkVoxelAssetSet treeInfo = terrain.currentBiome.assets.GetLandmark(VoxelLandmark.QUEST_LANDMARK);
		Vector3 pos = terrain.WorldVoxelToWorldSpace(treeInfo.location);
		ShieldManager.instance.SetShieldOn(pos, 100f);

		// SUMMON BLOAT BOSS
		IntVec3 nestLocation = treeInfo.location + treeInfo.asset.keyPoints[1];
		// Bloat uses the quest landmark instead of the spirit tree and appears 10 units above its
		// key point.
		Vector3 nestPos = terrain.WorldVoxelToWorldSpace(nestLocation) + new Vector3(0, 10, 0);
		GameObject bloatBoss = Instantiate(bloat, nestPos, Quaternion.identity) as GameObject;
		bloatBoss.SetActive(true);
	}

	void SummonPrimeTormentBoss() {
		QuestManager.instance.CompleteQuest(Quest.SUMMON_THE_PRIME_TORMENT);

		// Spawns relative to the circle itself, 20 units along x and 10 below, and shields the
		// biome's first landmark with 48 instead of 100.
		Vector3 pos = transform.position + new Vector3(20f, -10f, 0f);
		GameObject primeTormentBoss = Instantiate(primeTorment, pos, Quaternion.identity) as GameObject;
		primeTormentBoss.SetActive(true);
		IntVec3 treeLocation = terrain.currentBiome.assets.landmarks[0].location;
		Vector3 treePos = terrain.WorldVoxelToWorldSpace(treeLocation);
		ShieldManager.instance.SetShieldOn(treePos, 48f);
	}
}
