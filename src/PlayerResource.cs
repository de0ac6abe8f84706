/*
 * Holds one inventory entry for a Collectables type: a count clamped to max, saved to SaveLoad
 * under the enum's name, plus icons and text for the interface. AddAmount, SetAmount, RemoveAmount
 * and RemoveAll each write to SaveLoad straight away. Only AddAmount also calls UpdateStats, which
 * adds to the *_COLLECTED counters and unlocks Steam achievements. NotifyCraftingOptions posts a
 * HUD message once when crafting or imbuing becomes possible and rearms itself when that stops
 * being true. Gaining spirit dust makes it re-check the gem and shard entries too. The constructor
 * never sets the inventory field, so the owner must assign it before UpdateStats or the
 * notifications run.
 */
using UnityEngine;
using System;

public class PlayerResource
{
	public Collectables type;
	public int amount;
	public int max;
	public string label;
	public Sprite icon;
	public Sprite greyIcon;
	/// <summary>
	/// The enum name, such as DIAMOND_SHARD, used as the SaveLoad key and, lower-cased, as the icon
	/// file name.
	/// </summary>
	private string saveName;
	/// <summary>
	/// Used by UpdateStats, NotifyCraftingOptions and the spirit-dust cascade to read and change
	/// other entries.
	/// </summary>
	public PlayerInventory inventory;
	public bool consumable;
	/// <summary>
	/// A latch that stops the same crafting or imbue message being posted again on every call while
	/// the condition stays true.
	/// </summary>
	public bool craftingOptionsNotified;

	public PlayerResource(Collectables n, int maxAmount, string name, bool inConsumable)
	{
		type = n;
		saveName = n.ToString();
		// The saved value is read without clamping to max, so a stored value above max stays until
		// the next change.
		amount = SaveLoad.instance.GetInt(saveName);
		max = maxAmount;
		label = name;
		consumable = inConsumable;
		craftingOptionsNotified = false;

		LoadIcon(saveName);
	}

	/// <summary>
	/// For example, DIAMOND_SHARD loads inventory_icons/diamond_shard and
	/// inventory_icons/grey/diamond_shard. A missing sprite leaves the field null, and the error
	/// logging runs only if debug is set to true here.
	/// </summary>
	private void LoadIcon(string fileName)
	{
		fileName = fileName.ToLower();
		string color = "inventory_icons/" + fileName;
		icon = Resources.Load<Sprite>(color);

		string greyColor = "inventory_icons/grey/" + fileName;
		greyIcon = Resources.Load<Sprite>(greyColor);

		bool debug = false;
		if (debug)
		{
			if (icon == null) {
				Debug.LogError ("Missing inventory icon: " + color);
			}
			if (greyIcon == null) {
				Debug.LogError ("Missing inventory grey icon: " + greyColor);
			}
		}
	}

	/// <summary>
	/// UpdateStats gets the requested n, not the amount actually gained. For example, with amount
	/// 95, max 100 and n 10, the stored amount is 100 but the collected counters rise by 10.
	/// </summary>
	public void AddAmount(int n)
	{
		amount += n;
		amount = Mathf.Min (amount, max);
		SaveLoad.instance.SetInt (saveName, amount);

		UpdateStats (n);
	}

	/// <summary>
	/// Clamps only from above, so a negative n is saved as is. UpdateStats is not called.
	/// </summary>
	public void SetAmount(int n)
	{
		amount = n;
		amount = Mathf.Min (amount, max);
		SaveLoad.instance.SetInt (saveName, amount);
	}

	/// <summary>
	/// Floors at zero: 3 minus 5 stores 0.
	/// </summary>
	public void RemoveAmount(int n)
	{
		amount -= n;
		amount = Mathf.Max (amount, 0);
		SaveLoad.instance.SetInt (saveName, amount);
	}

	public void RemoveAll()
	{
		amount = 0;
		SaveLoad.instance.SetInt (saveName, amount);
	}

	/// <summary>
	/// Runs after amount has been updated, so the GetResourceAmount threshold checks below see the
	/// new total if the inventory returns this entry's amount. Any type not listed has no side
	/// effects.
	/// </summary>
	public void UpdateStats(int n)
	{
		switch(type)
		{
			case Collectables.DIAMOND_SHARD:
				inventory.GainResource (Collectables.DIAMOND_SHARD_COLLECTED, n);
				break;
			case Collectables.EMERALD_SHARD:
				inventory.GainResource (Collectables.EMERALD_SHARD_COLLECTED, n);
				break;
			case Collectables.RUBY_SHARD:
				inventory.GainResource (Collectables.RUBY_SHARD_COLLECTED, n);
				break;
			case Collectables.DIAMOND:
				inventory.GainResource (Collectables.DIAMOND_COLLECTED, n);
				break;
			case Collectables.EMERALD:
				inventory.GainResource (Collectables.EMERALD_COLLECTED, n);
				break;
			case Collectables.RUBY:
				inventory.GainResource (Collectables.RUBY_COLLECTED, n);
				break;
			case Collectables.IMBUED_DIAMOND:
				SteamAchievements.instance.SetAchievementUnlocked(Achievement.DIAMOND_CUTTER);
				break;
			case Collectables.IMBUED_EMERALD:
				SteamAchievements.instance.SetAchievementUnlocked(Achievement.EMERALD_CUTTER);
				break;
			case Collectables.IMBUED_RUBY:
				SteamAchievements.instance.SetAchievementUnlocked(Achievement.RUBY_CUTTER);
				break;
			// The channeler achievements need 500 of the resource held at once, not collected over
			// time.
			case Collectables.MANA:
				if (inventory.GetResourceAmount(Collectables.MANA) >= 500) {
					SteamAchievements.instance.SetAchievementUnlocked(Achievement.MANA_CHANNELER);
				}
				break;
			case Collectables.ADAMANT:
				if (inventory.GetResourceAmount(Collectables.ADAMANT) >= 500) {
					SteamAchievements.instance.SetAchievementUnlocked(Achievement.EARTH_CHANNELER);
				}
				break;
			case Collectables.FLAMESTONE:
				if (inventory.GetResourceAmount(Collectables.FLAMESTONE) >= 500) {
					SteamAchievements.instance.SetAchievementUnlocked(Achievement.FLAME_CHANNELER);
				}
				break;
			case Collectables.SHIP_FUEL:
				SteamAchievements.instance.SetAchievementUnlocked(Achievement.SAILOR);
				break;
			// The two thresholds are checked separately, so one gain that goes from below 100 to
			// 200 or more unlocks both achievements.
			case Collectables.SPIRIT_DUST:
				inventory.GainResource(Collectables.SPIRIT_DUST_COLLECTED, n);
				if (inventory.GetResourceAmount(Collectables.SPIRIT_DUST) >= 100){
					SteamAchievements.instance.SetAchievementUnlocked(Achievement.SOUL_COLLECTOR);
				}
				if (inventory.GetResourceAmount(Collectables.SPIRIT_DUST) >= 200) {
					SteamAchievements.instance.SetAchievementUnlocked(Achievement.SOUL_HOARDER);
				}
				break;
			case Collectables.VITAL_TWIG:
				SteamAchievements.instance.SetAchievementUnlocked(Achievement.DRUID_ACOLYTE);
				break;
			case Collectables.CHARRED_SWITCH:
				SteamAchievements.instance.SetAchievementUnlocked(Achievement.PYROMANCER_ACOLYTE);
				break;
		}
	}

	/// <summary>
	/// Applies a different test for shards, whole gems and spirit dust. Other types do nothing.
	/// </summary>
	public void NotifyCraftingOptions()
	{
		if (type == Collectables.DIAMOND_SHARD || type == Collectables.EMERALD_SHARD || type == Collectables.RUBY_SHARD) {
			// A gem can be crafted when this entry has at least RI.SHARDS_PER_GEM shards and the
			// inventory has at least RI.DUST_PER_GEM spirit dust.
			bool cond = amount >= RI.SHARDS_PER_GEM && inventory.GetResourceAmount (Collectables.SPIRIT_DUST) >= RI.DUST_PER_GEM;

			// Clearing the flag when the condition lapses means a later return to a craftable
			// state posts the message again.
			if (craftingOptionsNotified && !cond) {
				craftingOptionsNotified = false;
			}
			else if (!craftingOptionsNotified && cond) {
				craftingOptionsNotified = true;

				// Starts as Diamond, which covers DIAMOND_SHARD. The branches below replace it for
				// the other two shard types.
				string gemName = "Diamond";
				if (type == Collectables.EMERALD_SHARD) {
					gemName = "Emerald";
				}
				else if (type == Collectables.RUBY_SHARD) {
					gemName = "Ruby";
				}

				HUDNotifications.instance.AddMessage ("I have the materials to craft a " + gemName + "!", icon, true);
			}
		}
		else if (type == Collectables.DIAMOND) {
			// Imbuing needs at least one gem and enough dust for that gem's imbue cost.
			bool cond = inventory.GetResourceAmount(Collectables.SPIRIT_DUST) >= RI.IMBUE_DIAMOND_COST && amount > 0;

			NotifyCanImbue ("Diamond", cond);
		}
		else if (type == Collectables.EMERALD) {
			bool cond = inventory.GetResourceAmount(Collectables.SPIRIT_DUST) >= RI.IMBUE_EMERALD_COST && amount > 0;

			NotifyCanImbue ("Emerald", cond);
		}
		else if (type == Collectables.RUBY) {
			bool cond = inventory.GetResourceAmount(Collectables.SPIRIT_DUST) >= RI.IMBUE_RUBY_COST && amount > 0;

			NotifyCanImbue ("Ruby", cond);
		}
		else if (type == Collectables.SPIRIT_DUST) {
			// Re-checks each dependent entry whose dust requirement is now met. When dust drops
			// below a cost, those entries are not re-checked here, so their flags only clear on
			// their own next call.
			if (amount >= RI.IMBUE_DIAMOND_COST) {
				PlayerResource gem = inventory.GetResource (Collectables.DIAMOND);
				gem.NotifyCraftingOptions ();
			}
			if (amount >= RI.IMBUE_EMERALD_COST) {
				PlayerResource gem = inventory.GetResource (Collectables.EMERALD);
				gem.NotifyCraftingOptions ();
			}
			if (amount >= RI.IMBUE_RUBY_COST) {
				PlayerResource gem = inventory.GetResource (Collectables.RUBY);
				gem.NotifyCraftingOptions ();
			}
			if (amount >= RI.DUST_PER_GEM) {
				PlayerResource diamond = inventory.GetResource (Collectables.DIAMOND_SHARD);
				diamond.NotifyCraftingOptions ();
				PlayerResource emerald = inventory.GetResource (Collectables.EMERALD_SHARD);
				emerald.NotifyCraftingOptions ();
				PlayerResource ruby = inventory.GetResource (Collectables.RUBY_SHARD);
				ruby.NotifyCraftingOptions ();
			}
		}
	}

	/// <summary>
	/// Works as the same latch as the shard branch. Because the two ifs test opposite values of
	/// canImbue, one call can either clear the flag or post a message, never both.
	/// </summary>
	void NotifyCanImbue(string gemName, bool canImbue)
	{
		if (craftingOptionsNotified && !canImbue) {
			craftingOptionsNotified = false;
		}

		if (!craftingOptionsNotified && canImbue) {
			HUDNotifications.instance.AddMessage ("I have the materials to imbue my " + gemName + "!", icon, true);
			craftingOptionsNotified = true;
		}
	}

	/// <summary>
	/// Relics and wands return a placeholder until amount is above zero, which keeps unowned items
	/// undescribed. Types with no case fall through to an empty string.
	/// </summary>
	public string GetDescription()
	{
		switch(type)
		{
		case Collectables.RUBY_SHARD: return "A small glowing red rock. Warm to the touch.";
		case Collectables.RUBY: return "A glowing blood-red gemstone, born from deep in the earth. Capable of imbuement.";
		case Collectables.IMBUED_RUBY: return "A roiling, hot jewel with a heart of fire. Capable of channeling elemental flame.";
			
		case Collectables.EMERALD_SHARD: return "An earthly green rock with an unnatural density.";
		case Collectables.EMERALD: return "A magnificent green gemstone with a heavy core. Capable of imbuement.";
		case Collectables.IMBUED_EMERALD: return "A trembling green jewel. Capable of channeling earthly energy.";
			
		case Collectables.DIAMOND_SHARD: return "A chipped slice of clear rock. Crackles with a faint energy.";
		case Collectables.DIAMOND: return "A dazzling clear gemstone that buzzes aloud. Capable of imbuement.";
		case Collectables.IMBUED_DIAMOND: return "A perfect twinkling jewel with a heart of star light. Capable of channeling raw mana.";
		case Collectables.SPIRIT_DUST: return "The raw essence of all life in Vitalor. Can imbue materials with powerful abilities.";
		case Collectables.ADAMANT: return "Glowing green pebbles imbued with earthly powers. Increases Earth Mana capacity.";
		case Collectables.FLAMESTONE: return "Tiny hot pebbles with a faint red glow. Increases Fire Mana capacity.";
		case Collectables.MANA: return "Small purple pebbles that absorb ambient raw mana. Increases mana storage capacity.";
			
		case Collectables.BITUMEN: return "The energy of ancient life condensed into a sticky black deposit. Once imbued and burned it releases immense power.";
		case Collectables.SHIP_FUEL: return "A potent mixture of ancient and eternal life forces. Used as fuel for ships.";

		case Collectables.JUICY_ROOT: return "A thick crispy tuber. Nice to munch on. Sometimes you just need a snack.";
		case Collectables.WILD_BULB: return "A sharp tasting, spicy root. Instantly fills all mana bars.";
		case Collectables.RIPE_COB: return "A tall stalk with bright yellow, juicy seeds. Restores 10 Heath instantly.";
		case Collectables.SQUASH: return "A large fleshy vegetable. Very healthy. Restores 20 Health instantly.";
		case Collectables.BLOODCAP: return "A squishy fat mushroom with a pleasant aroma. Only found on rocks. Restores full health instantly. Cures Poison and Trauma.";
		case Collectables.BRINY_MOSS: return "A crispy dry moss that grows under rocks. Can be used to craft scrolls, or protect you from raw damage if eaten.";
		case Collectables.LUCENT_CHERRY: return "These cherries shine with an inner light. Ghasts can't see you while digesting.";
		case Collectables.PEPPY_ACORN: return "A big crunchy nut found in evergreens. Levitate twice as long and run faster while digesting.";
		case Collectables.PUFFED_BEANS: return "A light fluffy bean found at high altitudes. Makes you light as a feather. No fall damage.";
		case Collectables.SCORCHED_PEPPER: return "A fiery hot pepper found at high altitudes. Boosts Fire Mana recharge.";
		case Collectables.GURGLEWEED: return "A buoyant airy weed found in shallow waters. Minus 25 percent damage while digesting. Cures Poison and Trauma.";
		case Collectables.RYE: return "A hearty grain. Boosts Earth Mana recharge.";
		
		case Collectables.VITAL_TWIG: return amount > 0 ? "A legendary wand of ancient origins. Crafted from the remnants of The First Great Tree." : "I know this wand is somewhere on these islands...";
		case Collectables.CHARRED_SWITCH: return amount > 0 ? "A mythical wand, once possessed by a corrupted Gnome. Perpetually on fire, it never burns but is always warm to the touch." : "Legends say that Horik still has this wand.";
		case Collectables.RADIANT_STALK: return "A beloved heirloom of the Deeproot Clan. The stalk has been honed over the ages to channel raw mana with ease.";
		case Collectables.SILKEN_WEB: return amount > 0 ? "An abysmal relic with an aura of pure malice." : "...";
		case Collectables.HORIKS_CROWN: return amount > 0 ? "A symbol of his opulence and vanity." : "...";
		case Collectables.PUTRID_BILE: return amount > 0 ? "A horrific vile of unspeakable filth." : "...";
		case Collectables.GOLDEN_SHACKLES: return amount > 0 ? "For a prisoner of the highest esteem." : "...";
			
		case Collectables.NIGHTMARE: return "Awake from death, as if it were a nightmare.";
		case Collectables.ANCIENT_SCROLL: return "Read from the scroll and teleport to your ship instantly. One use only.";

		case Collectables.AMULET_PROTECTION: return "Your skin feels rugged and your bones feel sturdy. Decreases all damage by 15 percent.";
		case Collectables.AMULET_SPEED: return "Your balance, grip and flexibility are heightened. Increases movement speed 25 percent.";
		case Collectables.AMULET_BRAVERY: return "Your intentions are pure. You fight demons with an unshakable resolve. Immune to being traumatized.";
		case Collectables.AMULET_RESISTANCE: return "A purity of spirit cleanses your blood as it passes through your heart. Immune to poison.";
		case Collectables.AMULET_STRENGTH: return "You feel Vita's energy coarsing through your veins. Hunger does not slow you down. Higher jump height.";

		case Collectables.BOOST_FLAMESTONE: return "Your Flamestone crackles, as if the inner flame is being fanned. Boosted Flamestone regeneration.";
		case Collectables.BOOST_EARTH: return "Your Adamant pulses and glows, as if Vita is channeling through it. Boosted Earth regeneration.";
		case Collectables.ENERGY_SHIELD: return "A faint aura protects you from Raw energy attacks. Decreases energy damage 50 percent.";
		case Collectables.HEALTH_SHIELD: return "A strong aura protects you. Decreases all damage 25 percent.";
		case Collectables.ETHEREAL: return "An ethereal substance flows in your veins making you invisible to Ghasts.";
		case Collectables.FEATHERFALL: return "As if Vita is no longer pulling you down. No fall damage.";
		case Collectables.LIGHTFOOT: return "You feel the Raw energy channeling more efficiently. Levitate twice as long.";
		case Collectables.TRAUMATIZED: return "The horrors of this world are creeping into your soul. Lowers Mana regeneration rate. Gurgleweed or Bloodcap can calm your nerves.";
		case Collectables.HUNGRY: return "Gnomes possess amazing abilities, at the cost of a heightened metabolism. You gradually drain health while hungry.";
		case Collectables.POISONED: return "A toxic rot has invaded your body. You cannot regenerate health. Gurgleweed or Bloodcap cures poisoning.";
		}

		return string.Empty;
	}

	/// <summary>
	/// Checks the type only. The consumable flag set in the constructor is not consulted.
	/// </summary>
	public bool IsEdible()
	{
		// Every consumable herb (and no shard) is offered as "Eat".
		if (type == Collectables.SCORCHED_PEPPER || type == Collectables.PEPPY_ACORN || type == Collectables.LUCENT_CHERRY || type == Collectables.BRINY_MOSS || type == Collectables.SQUASH || 
			type == Collectables.GURGLEWEED || type == Collectables.PUFFED_BEANS || type == Collectables.WILD_BULB || type == Collectables.JUICY_ROOT || 
			type == Collectables.RIPE_COB || type == Collectables.RYE || type == Collectables.BLOODCAP)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The checks run in this order: no stock first, then no local player (which returns an empty
	/// string), then a full stomach for edible items.
	/// </summary>
	public string GetUsingInstructions()
	{
		if (amount <= 0) {
			return "I do not have any " + label + ".";
		}

		FPSPlayer player = LocalPlayerRegistry.instance.player;
		if (player == null) {
			return string.Empty;
		}

		if(IsEdible())
		{
			if(player.StomachFull()) {
				return "Cannot eat while stomach full.";
			}

			return "Eat " + label + ".";
		}
    	return "Use " + label + ".";
	}

	/// <summary>
	/// Makes the same checks in the same order as GetUsingInstructions. It returns false wherever
	/// that method returns a refusal or an empty string.
	/// </summary>
	public bool CanBeUsed()
	{
		if (amount <= 0) {
			return false;
		}

		FPSPlayer player = LocalPlayerRegistry.instance.player;
		if (player == null) {
			return false;
		}

		if(IsEdible())
		{
			if(player.StomachFull()) {
				return false;
			}
		}

		return true;
	}
}
