/*
 * Builds the player's table of resources once in Awake, one PlayerResource per Collectables value,
 * each with its own cap, display label and a true/false flag, and gives every entry a
 * back-reference to this component. The herb cap and the Nightmare value go up when the save
 * data's explorer_mode int is above zero, so SaveLoad.instance must already exist when this Awake
 * runs. Other code then reads and changes amounts through the lookups here, all keyed by
 * Collectables. Each lookup indexes the dictionary directly, so asking for a type that was never
 * registered throws KeyNotFoundException instead of returning a default.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInventory : MonoBehaviour
{
	// This is no longer really an inventory. Just you know - managing
	// player resources and resource amounts. 
	
	Dictionary<Collectables, PlayerResource> resources;
	
	// Use this for initialization
	void Awake()
	{
		// Every resource type must be registered below before any lookup runs; there is no
		// fallback entry.
		resources = new Dictionary<Collectables, PlayerResource> ();

		// Local values shared by groups of entries below; changing one changes every entry that
		// uses it.
		int herb_max_resource = 2;
		int gem_max_resource = 99;
		int min_max_resource = 999999;
		int nightmare_initial_amount = 1;
		int scroll_teleport_max_amount = 2;
		
		// Explorer mode raises the herb cap from 2 to 3 and the Nightmare value from 1 to 2;
		// GetInt reads a missing key as 0, so a save without the key gets the normal values.
		if(SaveLoad.instance.GetInt("explorer_mode") > 0)
		{
			nightmare_initial_amount = 2;
			herb_max_resource = 3;
		}
		
		// herbs
		AddResourceType (new PlayerResource (Collectables.SCORCHED_PEPPER, herb_max_resource, "Scorched Peppers", true));
		AddResourceType (new PlayerResource (Collectables.LUCENT_CHERRY, herb_max_resource, "Lucent Cherry", true));
		AddResourceType (new PlayerResource (Collectables.BRINY_MOSS, herb_max_resource, "Briny Moss", true));
		AddResourceType (new PlayerResource (Collectables.SQUASH, herb_max_resource, "Squash", true));
		AddResourceType (new PlayerResource (Collectables.GURGLEWEED, herb_max_resource, "Gurgleweed", true));
		AddResourceType (new PlayerResource (Collectables.PUFFED_BEANS, herb_max_resource, "Puffed Beans", true));
		AddResourceType (new PlayerResource (Collectables.WILD_BULB, herb_max_resource, "Wild Bulb", true));
		AddResourceType (new PlayerResource (Collectables.JUICY_ROOT, herb_max_resource, "Juicy Root", true));
		AddResourceType (new PlayerResource (Collectables.RIPE_COB, herb_max_resource, "Ripe Cob", true));
		AddResourceType (new PlayerResource (Collectables.PEPPY_ACORN, herb_max_resource, "Peppy Acorn", true));
		AddResourceType (new PlayerResource (Collectables.RYE, herb_max_resource, "Rye Grass", true));
		AddResourceType (new PlayerResource (Collectables.BLOODCAP, herb_max_resource, "Bloodcap", true));
		
		AddResourceType (new PlayerResource (Collectables.HEAL_SELF, 99999, "Health Orb", false));
		
		// All shards, plain gems and imbued gems share gem_max_resource, which is 99.
		AddResourceType (new PlayerResource (Collectables.RUBY_SHARD, gem_max_resource, "Ruby Shard", false));
		AddResourceType (new PlayerResource (Collectables.EMERALD_SHARD, gem_max_resource, "Emerald Shard", false));
		AddResourceType (new PlayerResource (Collectables.DIAMOND_SHARD, gem_max_resource, "Diamond Shard", false));
		AddResourceType (new PlayerResource (Collectables.RUBY, gem_max_resource, "Ruby", false));
		AddResourceType (new PlayerResource (Collectables.EMERALD, gem_max_resource, "Emerald", false));
		AddResourceType (new PlayerResource (Collectables.DIAMOND, gem_max_resource, "Diamond", false));
		AddResourceType (new PlayerResource (Collectables.IMBUED_RUBY, gem_max_resource, "Imbued Ruby", false));
		AddResourceType (new PlayerResource (Collectables.IMBUED_EMERALD, gem_max_resource, "Imbued Emerald", false));
		AddResourceType (new PlayerResource (Collectables.IMBUED_DIAMOND, gem_max_resource, "Imbued Diamond", false));
		AddResourceType (new PlayerResource (Collectables.SPIRIT_DUST, 999, "Spirit Dust", false));
		AddResourceType (new PlayerResource (Collectables.MANA, 500, "Mana Charge", false));
		AddResourceType (new PlayerResource (Collectables.ADAMANT, 500, "Adamant", false));
		AddResourceType (new PlayerResource (Collectables.FLAMESTONE, 500, "Flamestone", false));
		AddResourceType (new PlayerResource (Collectables.BITUMEN, 20, "Bitumen", false));
		AddResourceType (new PlayerResource (Collectables.SHIP_FUEL, 2, "Ship Fuel", false));
		AddResourceType (new PlayerResource (Collectables.VITAL_TWIG, 1, "Vital Twig", false));
		AddResourceType (new PlayerResource (Collectables.CHARRED_SWITCH, 1, "Charred Switch", false));
		AddResourceType (new PlayerResource (Collectables.RADIANT_STALK, 1, "Radiant Stalk", false));
		AddResourceType (new PlayerResource (Collectables.SILKEN_WEB, 1, "Silken Web", false));
		AddResourceType (new PlayerResource (Collectables.HORIKS_CROWN, 1, "Horik's Crown", false));
		AddResourceType (new PlayerResource (Collectables.PUTRID_BILE, 1, "Putrid Bile", false));
		AddResourceType (new PlayerResource (Collectables.GOLDEN_SHACKLES, 1, "Golden Shackles", false));
		// NIGHTMARE gets nightmare_initial_amount in the same argument the other entries use for
		// their cap, so explorer mode changes it from 1 to 2.
		AddResourceType (new PlayerResource (Collectables.NIGHTMARE, nightmare_initial_amount, "Nightmare", false));
		// The scroll is the only entry outside the herb group built with the last argument true.
		AddResourceType (new PlayerResource (Collectables.ANCIENT_SCROLL, scroll_teleport_max_amount, "Scroll of Teleportation", true));
		// The *_COLLECTED entries and the *_COLLECTED_TOTAL entries below are counters and times,
		// so they get the 999999 cap. Each pair shares a label, so the label alone does not tell a
		// level count from a total.
		AddResourceType (new PlayerResource (Collectables.DIAMOND_SHARD_COLLECTED, min_max_resource, "Diamond Shards", false));
		AddResourceType (new PlayerResource (Collectables.EMERALD_SHARD_COLLECTED, min_max_resource, "Emerald Shards", false));
		AddResourceType (new PlayerResource (Collectables.RUBY_SHARD_COLLECTED, min_max_resource, "Ruby Shards", false));
		AddResourceType (new PlayerResource (Collectables.DIAMOND_COLLECTED, min_max_resource, "Diamonds", false));
		AddResourceType (new PlayerResource (Collectables.EMERALD_COLLECTED, min_max_resource, "Emeralds", false));
		AddResourceType (new PlayerResource (Collectables.RUBY_COLLECTED, min_max_resource, "Rubies", false));
		AddResourceType (new PlayerResource (Collectables.SPIRIT_DUST_COLLECTED, min_max_resource, "Spirit Dust", false));
		AddResourceType (new PlayerResource (Collectables.ENEMY_COLLECTED, min_max_resource, "Enemies Killed", false));
		AddResourceType (new PlayerResource (Collectables.SECONDS_IN_LEVEL, min_max_resource, "Time in Level", false));
		AddResourceType (new PlayerResource (Collectables.DIAMOND_SHARD_COLLECTED_TOTAL, min_max_resource, "Diamond Shards", false));
		AddResourceType (new PlayerResource (Collectables.EMERALD_SHARD_COLLECTED_TOTAL, min_max_resource, "Emerald Shards", false));
		AddResourceType (new PlayerResource (Collectables.RUBY_SHARD_COLLECTED_TOTAL, min_max_resource, "Ruby Shards", false));
		AddResourceType (new PlayerResource (Collectables.DIAMOND_COLLECTED_TOTAL, min_max_resource, "Diamonds", false));
		AddResourceType (new PlayerResource (Collectables.EMERALD_COLLECTED_TOTAL, min_max_resource, "Emeralds", false));
		AddResourceType (new PlayerResource (Collectables.RUBY_COLLECTED_TOTAL, min_max_resource, "Rubies", false));
		AddResourceType (new PlayerResource (Collectables.SPIRIT_DUST_COLLECTED_TOTAL, min_max_resource, "Spirit Dust", false));
		AddResourceType (new PlayerResource (Collectables.ENEMY_COLLECTED_TOTAL, min_max_resource, "Enemies Killed", false));
		AddResourceType (new PlayerResource (Collectables.SECONDS_TOTAL, min_max_resource, "Seconds Total", false));
		
		// Amulets, boosts, shields and status entries are all capped at 1.
		AddResourceType (new PlayerResource (Collectables.AMULET_PROTECTION, 1, "Amulet of Protection", false));
		AddResourceType (new PlayerResource (Collectables.AMULET_SPEED, 1, "Amulet of Speed", false));
		AddResourceType (new PlayerResource (Collectables.AMULET_BRAVERY, 1, "Amulet of Bravery", false));
		AddResourceType (new PlayerResource (Collectables.AMULET_RESISTANCE, 1, "Amulet of Resistance", false));
		AddResourceType (new PlayerResource (Collectables.AMULET_STRENGTH, 1, "Amulet of Strength", false));
		AddResourceType (new PlayerResource (Collectables.BOOST_EARTH, 1, "Admant Boost", false));
		AddResourceType (new PlayerResource (Collectables.BOOST_FLAMESTONE, 1, "Flamestone Boost", false));
		AddResourceType (new PlayerResource (Collectables.ENERGY_SHIELD, 1, "Raw Shield", false));
		AddResourceType (new PlayerResource (Collectables.HEALTH_SHIELD, 1, "Health Shield", false));
		AddResourceType (new PlayerResource (Collectables.ETHEREAL, 1, "Ethereal", false));
		AddResourceType (new PlayerResource (Collectables.FEATHERFALL, 1, "Feather Fall", false));
		AddResourceType (new PlayerResource (Collectables.LIGHTFOOT, 1, "Lightfoot", false));
		AddResourceType (new PlayerResource (Collectables.TRAUMATIZED, 1, "Traumatized", false));
		AddResourceType (new PlayerResource (Collectables.HUNGRY, 1, "Hungry", false));
		AddResourceType (new PlayerResource (Collectables.POISONED, 1, "Poisoned", false));
		
	}

	/// <summary>
	/// Dictionary.Add throws ArgumentException on a duplicate key, so registering the same
	/// Collectables twice stops Awake at that line. The back-reference is set only after a
	/// successful add.
	/// </summary>
	private void AddResourceType(PlayerResource r)
	{
		resources.Add(r.type, r);
		r.inventory = this;
	}
	
	/// <summary>
	/// Returns the live dictionary, not a copy, so a caller that changes it changes this
	/// inventory's table.
	/// </summary>
	public Dictionary<Collectables, PlayerResource> GetAllResources()
	{
		return resources;
	}
	public string GetLabel(Collectables type)
	{
		return resources[type].label;
	}
	public Sprite GetIcon(Collectables type)
	{
		return resources[type].icon;
	}
	public PlayerResource GetResource(Collectables type)
	{
		return resources[type];
	}
	public int GetResourceAmount(Collectables type)
	{
		return resources[type].amount;
	}
	public int GetResourceMax(Collectables type)
	{
		return resources[type].max;
	}
	/// <summary>
	/// True once the amount reaches or passes the cap; for example, a herb holding 2 of 2 is full.
	/// </summary>
	public bool GetResourceFull(Collectables type)
	{
		return resources[type].amount >= resources[type].max;
	}
	
	/// <summary>
	/// Only gaining calls NotifyCraftingOptions. SetResourceAmount, ConsumeResourceIfEnough and
	/// ConsumeAllResource change the amount without it.
	/// </summary>
	public void GainResource(Collectables type, int amount)
	{
		PlayerResource r = resources[type];
		r.AddAmount (amount);
		r.NotifyCraftingOptions ();
	}
	public void SetResourceAmount(Collectables type, int amount)
	{
		resources[type].SetAmount (amount);
	}
	/// <summary>
	/// Checks before removing, so nothing is taken when the amount is short. Holding 3 and asking
	/// for 5 returns false and leaves 3; holding 5 and asking for 5 removes all five and returns
	/// true.
	/// </summary>
	public bool ConsumeResourceIfEnough(Collectables type, int amount)
	{
		if(GetResourceAmount(type) < amount)
		{
			return false;
		}
		
		resources[type].RemoveAmount (amount);
		return true;
	}
	/// <summary>
	/// Calls RemoveAll with no amount check and no crafting notification.
	/// </summary>
	public void ConsumeAllResource(Collectables type)
	{
		resources[type].RemoveAll ();
	}
}
