/*
 * Opens a chest once: it disables the chest's collider, builds a loot list from save flags, the
 * biome index and a random roll, sprays it, shows a death effect and returns the chest's parent
 * object to the pool. ResetPoolState re-arms the chest for reuse.
 */
using UnityEngine;
using System.Collections;
using Rewired;

public class TreasureChest : MonoBehaviour {
	public Animator animator;
	public AudioClip openClip;
	public SprayLoot loot;
	public GameObject deathEffect;
	AudioSource source;
	PooledType[] specialItems;

	void Start() {

		source = gameObject.AddComponent<AudioSource>();
		source.loop = false;
		source.spatialBlend = 0;
		source.volume = 1;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.maxDistance = 25;

		// The pool for the rare roll holds five amulets and a scroll, each equally likely.
		specialItems = new PooledType[6];
		specialItems[0] = PooledType.AMULET_PROTECTION;
		specialItems[1] = PooledType.AMULET_SPEED;
		specialItems[2] = PooledType.AMULET_BRAVERY;
		specialItems[3] = PooledType.AMULET_RESISTANCE;
		specialItems[4] = PooledType.AMULET_STRENGTH;
		specialItems[5] = PooledType.ANCIENT_SCROLL;
	
	}

	public void OpenChest() {
		StartCoroutine(Open());
	}

	IEnumerator Open() {
		source.PlayOneShot(openClip);
		animator.SetTrigger("open");

		// Only ResetPoolState turns this back on.
		gameObject.GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForSeconds(0.5f);

		int currentBiome = SaveLoad.instance.GetInt("current_level_biome");

		bool hasVitalTwig = SaveLoad.instance.GetAsBool(Collectables.VITAL_TWIG.ToString());
		if(!hasVitalTwig) {
			LootDrop wandDrop = new LootDrop(PooledType.VITAL_TWIG, 1, 100);
			wandDrop.ignoreProbability = true;
			loot.AddLoot(wandDrop);
		}

		bool hasCharredSwitch = SaveLoad.instance.GetAsBool(Collectables.CHARRED_SWITCH.ToString());
		// Biome indexes above 4 also award the charred switch here and ruby drops below.
		if(currentBiome > 4 && !hasCharredSwitch) {
			LootDrop wandDrop = new LootDrop(PooledType.CHARRED_SWITCH, 1, 100);
			wandDrop.ignoreProbability = true;
			loot.AddLoot(wandDrop);
		}

		// Range(0, 100) yields 0 to 99, so values 0 to 24 give a 25% chance of one special item in
		// place of the gem and dust drops.
		if(UnityEngine.Random.Range(0, 100) < 25) {
			int randomAmulet = UnityEngine.Random.Range(0, specialItems.Length);
			LootDrop amuletDrop = new LootDrop(specialItems[randomAmulet], 1, 100);
			amuletDrop.ignoreProbability = true;
			loot.AddLoot(amuletDrop);
		}
		else {
			loot.AddLoot(new LootDrop(PooledType.SPIRIT_DUST, true, 3, 5));
			loot.AddLoot(new LootDrop(PooledType.DIAMOND_SHARD, true, 1, 2));
			loot.AddLoot(new LootDrop(PooledType.DIAMOND_GEMSTONE, 1, 2));
			loot.AddLoot(new LootDrop(PooledType.EMERALD_SHARD, true, 1, 2));
			loot.AddLoot(new LootDrop(PooledType.EMERALD_GEMSTONE, 1, 2));

			if(currentBiome > 4) {
				loot.AddLoot(new LootDrop(PooledType.RUBY_SHARD, true, 1, 2));
				loot.AddLoot(new LootDrop(PooledType.RUBY_GEMSTONE, 1, 2));
			}
		}

		loot.TriggerLoot();
		
		yield return new WaitForSeconds(2f);
		deathEffect.SetActive(true);

		yield return new WaitForSeconds(8);
		// The parent object, not this one, goes back to the pool 10.5 seconds after Open starts
		// (0.5 + 2 + 8).
		ObjectPool.instance.AddObjectToPool(PooledType.TREASURE_CHEST, transform.parent.gameObject);

	}

	/// <summary>
	/// Undoes what Open changed: the open animation and the disabled collider.
	/// </summary>
	public void ResetPoolState() {
		animator.SetTrigger("restart");
		gameObject.GetComponent<BoxCollider>().enabled = true;
	}
}
