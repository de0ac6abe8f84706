/*
 * Recomputes the player's status effects each Update, using inventory counts as flags. Food boosts
 * are reset to zero, then set again from the stomach item and the backup item, and Hungry is set
 * unless the stomach still has food. The amulet checks run last and can clear Traumatized,
 * Poisoned or Hungry. Update does not reset trauma and poison, so they last until food or an
 * amulet clears them. Each query method reports whether its inventory count is above zero, so the
 * order of Update's writes decides which effect wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveEffect
{
	public Collectables collectableType;
	/// <summary>
	/// True for Traumatized, Poisoned and Hungry.
	/// </summary>
	public bool isNegative;
	
	public PassiveEffect (Collectables inType, bool negative)
	{
		collectableType = inType;
		isNegative = negative;
	}
}

public class PassiveEffects
{
	public bool explorerMode;
	public bool hardcoreMode;

	public List<PassiveEffect> effects;

	FPSPlayer player;

	public PassiveEffects (FPSPlayer inPlayer)
	{
		player = inPlayer;
		// Any saved value above zero turns a mode on.
		explorerMode = SaveLoad.instance.GetInt ("explorer_mode") > 0;
		hardcoreMode = SaveLoad.instance.GetInt ("hardcore_mode") > 0;

		// Names the fifteen types Status will answer for; Status scans the list in order.
		effects = new List<PassiveEffect> ();
		effects.Add (new PassiveEffect (Collectables.BOOST_EARTH, false));
		effects.Add (new PassiveEffect (Collectables.BOOST_FLAMESTONE, false));
		effects.Add (new PassiveEffect (Collectables.ENERGY_SHIELD, false));
		effects.Add (new PassiveEffect (Collectables.HEALTH_SHIELD, false));
		effects.Add (new PassiveEffect (Collectables.ETHEREAL, false));
		effects.Add (new PassiveEffect (Collectables.FEATHERFALL, false));
		effects.Add (new PassiveEffect (Collectables.LIGHTFOOT, false));
		effects.Add (new PassiveEffect (Collectables.TRAUMATIZED, true));
		effects.Add (new PassiveEffect (Collectables.POISONED, true));
		effects.Add (new PassiveEffect (Collectables.HUNGRY, true));
		
		effects.Add (new PassiveEffect (Collectables.AMULET_PROTECTION, false));
		effects.Add (new PassiveEffect (Collectables.AMULET_SPEED, false));
		effects.Add (new PassiveEffect (Collectables.AMULET_BRAVERY, false));
		effects.Add (new PassiveEffect (Collectables.AMULET_RESISTANCE, false));
		effects.Add (new PassiveEffect (Collectables.AMULET_STRENGTH, false));
	}

	public void Update ()
	{
		// clear all status effects
		player.inventory.SetResourceAmount (Collectables.BOOST_EARTH, 0);
		player.inventory.SetResourceAmount (Collectables.BOOST_FLAMESTONE, 0);
		player.inventory.SetResourceAmount (Collectables.ENERGY_SHIELD, 0);
		player.inventory.SetResourceAmount (Collectables.HEALTH_SHIELD, 0);
		player.inventory.SetResourceAmount (Collectables.ETHEREAL, 0);
		player.inventory.SetResourceAmount (Collectables.FEATHERFALL, 0);
		player.inventory.SetResourceAmount (Collectables.LIGHTFOOT, 0);
		// Hungry is set first, and is lowered only by food left in the stomach or by Strong below.
		player.inventory.SetResourceAmount (Collectables.HUNGRY, 1);

		// check current meal status
		if (player.stomach.amountLeft > 0f) {
			player.inventory.SetResourceAmount (Collectables.HUNGRY, 0);
			ApplyPassiveEffectsFromFood (player.stomach.item.type);

			if (player.backupItem != null) {
				ApplyPassiveEffectsFromFood (player.backupItem.type);
			}
		}
		
		//check bravery amulet clear
		if (Brave()) {
			player.inventory.SetResourceAmount (Collectables.TRAUMATIZED, 0);
		}
		
		if (Resistant()) {
			player.inventory.SetResourceAmount (Collectables.POISONED, 0);
		}
		
		if (Strong()) {
			player.inventory.SetResourceAmount (Collectables.HUNGRY, 0);
		}
	}

	void ApplyPassiveEffectsFromFood (Collectables foodType)
	{
		// Each food sets at most one boost; Gurgleweed also cures trauma and poison, Bloodcap only
		// cures, and other foods do nothing.
		if (foodType == Collectables.RYE) {
			player.inventory.SetResourceAmount (Collectables.BOOST_EARTH, 1);	
		} else if (foodType == Collectables.SCORCHED_PEPPER) { // the pepper "boosts Fire Mana recharge"
			player.inventory.SetResourceAmount (Collectables.BOOST_FLAMESTONE, 1);
		} else if (foodType == Collectables.BRINY_MOSS) {
			player.inventory.SetResourceAmount (Collectables.ENERGY_SHIELD, 1);
		} else if (foodType == Collectables.GURGLEWEED) {
			player.inventory.SetResourceAmount (Collectables.HEALTH_SHIELD, 1);
			player.inventory.SetResourceAmount (Collectables.POISONED, 0);
			player.inventory.SetResourceAmount (Collectables.TRAUMATIZED, 0);
		} else if (foodType == Collectables.LUCENT_CHERRY) {
			player.inventory.SetResourceAmount (Collectables.ETHEREAL, 1);
		} else if (foodType == Collectables.PUFFED_BEANS) {
			player.inventory.SetResourceAmount (Collectables.FEATHERFALL, 1);
		} else if (foodType == Collectables.PEPPY_ACORN) {
			player.inventory.SetResourceAmount (Collectables.LIGHTFOOT, 1);
		} else if (foodType == Collectables.BLOODCAP) {
			player.inventory.SetResourceAmount (Collectables.TRAUMATIZED, 0);
			player.inventory.SetResourceAmount (Collectables.POISONED, 0);
		}
	}

	public bool Status (Collectables effect)
	{
		// A type missing from the list returns false even if the inventory holds it.
		for (int i=0; i<effects.Count; i++) {
			if (effects[i].collectableType == effect) {
				return player.inventory.GetResourceAmount(effect) > 0;
			}
		}

		return false;
	}

	public void TraumatizePlayer ()
	{
		// Protection is checked in order: amulet, then Gurgleweed, then Bloodcap. DigestingItem
		// ignores amountLeft.
		if (Brave ()) {
			HUDNotifications.instance.AddMessage ("The Amulet of Bravery is protecting me.", true);
			return;
		} else if (DigestingItem (Collectables.GURGLEWEED)) {
			HUDNotifications.instance.AddMessage ("The Gurgleweed is protecting me.", true);
			return;
		} else if (DigestingItem (Collectables.BLOODCAP)) {
			HUDNotifications.instance.AddMessage ("The Bloodcap is protecting me.", true);
			return;
		}

		// The message and sound play only on first infliction; later calls just set the flag to 1
		// again.
		if (player.inventory.GetResourceAmount (Collectables.TRAUMATIZED) <= 0) {
			HUDNotifications.instance.AddMessage ("That was traumatizing!", false);
			PlayerAudio.instance.PlayTraumatizedSound();
		}

		player.inventory.SetResourceAmount (Collectables.TRAUMATIZED, 1);
	}

	public void PoisonPlayer ()
	{
		if (Resistant ()) {
			HUDNotifications.instance.AddMessage ("I cannot be poisoned.", true);
			return;
		}

		// As with trauma, only the first infliction notifies.
		if (player.inventory.GetResourceAmount (Collectables.POISONED) <= 0) {
			HUDNotifications.instance.AddMessage ("My blood is poisoned!", false);
			PlayerAudio.instance.PlayPoisonedSound();
		}

		player.inventory.SetResourceAmount (Collectables.POISONED, 1);
	}

	public bool BoostEarth ()
	{
		return player.inventory.GetResourceAmount (Collectables.BOOST_EARTH) > 0;
	}

	public bool BoostFlamestone ()
	{
		return player.inventory.GetResourceAmount (Collectables.BOOST_FLAMESTONE) > 0;
	}

	public bool EnergyShield ()
	{
		return player.inventory.GetResourceAmount (Collectables.ENERGY_SHIELD) > 0;
	}

	public bool HealthShield ()
	{
		return player.inventory.GetResourceAmount (Collectables.HEALTH_SHIELD) > 0;
	}

	public bool Ethereal ()
	{
		return player.inventory.GetResourceAmount (Collectables.ETHEREAL) > 0;
	}

	public bool Featherfall ()
	{
		return player.inventory.GetResourceAmount (Collectables.FEATHERFALL) > 0;
	}

	public bool Lightfoot ()
	{
		return player.inventory.GetResourceAmount (Collectables.LIGHTFOOT) > 0;
	}

	public bool Traumatized ()
	{
		return player.inventory.GetResourceAmount (Collectables.TRAUMATIZED) > 0;
	}

	public bool Hungry ()
	{
		return player.inventory.GetResourceAmount (Collectables.HUNGRY) > 0;
	}

	public bool Poisoned ()
	{
		return player.inventory.GetResourceAmount (Collectables.POISONED) > 0;
	}

	public bool Brave ()
	{
		return player.inventory.GetResourceAmount (Collectables.AMULET_BRAVERY) > 0;
	}

	public bool DigestingItem (Collectables item)
	{
		// Either slot counts, and a null slot is skipped.
		if (player.stomach.item != null) {
			if (player.stomach.item.type == item) {
				return true;
			}
		}

		if (player.backupItem != null) {
			if (player.backupItem.type == item) {
				return true;
			}
		}

		return false;
	}

	public bool Fast ()
	{
		return player.inventory.GetResourceAmount (Collectables.AMULET_SPEED) > 0;
	}

	public bool Strong ()
	{
		return player.inventory.GetResourceAmount (Collectables.AMULET_STRENGTH) > 0;
	}

	public bool Protected ()
	{
		return player.inventory.GetResourceAmount (Collectables.AMULET_PROTECTION) > 0;
	}

	public bool Resistant ()
	{
		return player.inventory.GetResourceAmount (Collectables.AMULET_RESISTANCE) > 0;
	}
}
