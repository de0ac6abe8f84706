/*
 * Tracks a regenerating pool of one resource whose cap is read from the player inventory.
 * Initialize must run before Update, GainAmmo or Fill, because they read the inventory and health
 * references it stores. Every call to UseAmmo or UseAll resets the idle timer, and that timer
 * gates regeneration.
 */
using UnityEngine;

public class AmmoContainer
{
	public float amount;
	public float maxAmount;
	public float regenRate;
	public float regenDelay;
	public Collectables resource;
	public float timeSinceUsed;

	PlayerInventory inventory;
	Damageable playerHealth;

	public AmmoContainer (Collectables inResource, float inRegen, float inDelay)
	{
		resource = inResource;
		regenRate = inRegen;
		regenDelay = inDelay;
		timeSinceUsed = 0f;
		
		amount = 0f;
		maxAmount = 0f;
	}

	public void Initialize (PlayerInventory inInventory, Damageable damageable)
	{
		inventory = inInventory;
		playerHealth = damageable;
		
		maxAmount = inventory.GetResourceAmount (resource);
		// Starts at half the cap, e.g. 50 when the inventory reports 100.
		amount = maxAmount * 0.5f;
	}

	public void Update (float rechargeBoost)
	{
		timeSinceUsed += Time.deltaTime;
		
		maxAmount = inventory.GetResourceAmount (resource);
		
		if (amount < maxAmount && timeSinceUsed > regenDelay) {
			GainAmmo (Time.deltaTime * (regenRate * rechargeBoost));
		}
	}
	
	public void GainAmmo (float gainAmount)
	{
		// Gains are ignored at zero health or below, so regeneration and pickups stall after
		// death.
		if (playerHealth.hitPoints <= 0f) {
			return;
		}
		
		amount += gainAmount;
		amount = Mathf.Clamp (amount, 0f, maxAmount);
	}
	
	public bool UseAmmo (float useAmount)
	{
		if (useAmount > amount) {
			timeSinceUsed = 0f;
			return false;
		}
		
		amount -= useAmount;
		amount = Mathf.Clamp (amount, 0f, maxAmount);
		timeSinceUsed = 0f;
		return true;
	}
	
	public void UseAll ()
	{
		amount = 0f;
		timeSinceUsed = 0f;
	}

	public void Fill ()
	{
		maxAmount = inventory.GetResourceAmount(resource);
		amount = maxAmount;
	}
}
