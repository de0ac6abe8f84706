using UnityEngine;

/// <summary>
/// Charged fire spell. Releasing between 1 s and 8 s fires, and holding past 8 s fires
/// automatically. Each shot costs 70 ammo.
/// </summary>
public class FlameBurst : MonoBehaviour {

	public BaseSpell spell;
	public ChargeEffect charge;

	private int ammoPerShot = 70;
	[Header("Projectile Settings")]
	public PooledType projectileType;
	private bool isCharging;
	private float timeCharging;
	private float timeTillCharged = 1f;
	private float maxChargeTime = 8f;

	private InputControl input;

	void Start() {
		input = InputControl.instance;
	}

	void OnEnable() {
		timeCharging = 0;
		charge.gameObject.SetActive(true);
		charge.StopCharging();
	}

	void OnDisable() {
		isCharging = false;
		charge.StopCharging();
		charge.gameObject.SetActive(false);
	}

	void LateUpdate() {
		spell.UpdateAim();
		UpdateChargeFire();
	}

	private void UpdateChargeFire() {

		spell.isReady = IsSpellReady();
		bool wandReady = spell.wandManager.IsWandReady() && spell.isReady;

		// if we aren't already charging and the player presses down the fire button and we're in a spell state that allows charging, begin the charge
		if(!isCharging && input.firePress && wandReady) {
			charge.StartCharging(timeTillCharged, maxChargeTime);
			isCharging = true;
		}

		if(isCharging)
			timeCharging += Time.deltaTime;
		else
			timeCharging = 0f;

		//if the player lets go of the fire button before we're charged, stop the reticle
		if(isCharging && timeCharging < maxChargeTime && timeCharging < timeTillCharged && !input.fireHold) {
			isCharging = false;
			charge.StopCharging();
		}

		//we're charging and the player lets go of the fire button past min charge amount
		if(isCharging && !input.fireHold && timeCharging < maxChargeTime && timeCharging > timeTillCharged) {
			isCharging = false;
			charge.StopCharging();
			FireProjectile();
		}

		//we're charging and past max charge
		if(isCharging && timeCharging > maxChargeTime) {
			isCharging = false;
			charge.StopCharging();
			FireProjectile();
		}
	}

	private bool IsSpellReady() {

		//do we have enough ammo to fire
		if(spell.GetAmmo() < ammoPerShot)
			return false;

		return true;
	}

	private void FireProjectile() {
		GameObject proj = spell.FireProjectile(projectileType, 0f, ammoPerShot);
		LineProjectile lp = proj.GetComponent<LineProjectile>();
		// The projectile prefab needs an AreaOfEffect on its first child.
		AreaOfEffect aoe = proj.transform.GetChild(0).GetComponent<AreaOfEffect>();
		int level = SaveLoad.instance.GetInt(SpellType.spellLevelKeys[(int)SpellType.Spell.FLAME_BURST]);
		// Higher levels trade speed for damage. Unlisted levels keep the pooled projectile's
		// previous settings.
		switch(level) {
			case 0:
			case 1:
			lp.speed = 15;
			aoe.bombSize = TerrainBombSize.LARGE;
			aoe.damage.amount = 60;
			break;
			case 2:
			lp.speed = 10;
			aoe.bombSize = TerrainBombSize.LARGE;
			aoe.damage.amount = 150;
			break;
			case 3:
			lp.speed = 10;
			aoe.bombSize = TerrainBombSize.LARGE;
			aoe.damage.amount = 300;
			break;
		}
	}
}
