using UnityEngine;

/// <summary>
/// Charged spell that adds a bolt to a shared BoltAI. The bolt count is capped by spell level.
/// </summary>
public class BoltSpell : MonoBehaviour {

	public BaseSpell spell;
	public ChargeEffect charge;

	[Header("Home Parts")]
	public GameObject boltAIPrefab;
	public Transform homeTransform;
	private BoltAI boltAI;

	[Header("Projectile Settings")]
	public int ammoPerShot = 10;
	public float spread;
	public PooledType projectileType;
	public float shotsPerSecond = 0.5f;
	private float fireRate;
	private float timeSinceShot;

	private bool isCharging;
	private float timeCharging;
	private float timeTillCharged = 2f;
	public float maxChargeTime = 8f;

	private InputControl input;
	private int maxBolts = 2;

	void Start() {
		input = InputControl.instance;
		// With the default 0.5 shots per second, there are 2 s between shots.
		fireRate = 1f / shotsPerSecond;

		GameObject go = (GameObject)Instantiate(boltAIPrefab, homeTransform.position, Quaternion.identity);
		go.SetActive(true);

		boltAI = go.GetComponentInChildren<BoltAI>();
		boltAI.home = homeTransform;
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

	void Update() {
		int level = SaveLoad.instance.GetInt(SpellType.spellLevelKeys[(int)SpellType.Spell.BOLT]);
		// Levels outside 0 to 3 leave the previous damage and bolt cap unchanged.
		switch(level) {
			case 0:
			case 1:
			boltAI.damageAmount = 26;
			maxBolts = 1;
			break;
			case 2:
			boltAI.damageAmount = 35;
			maxBolts = 2;
			break;
			case 3:
			boltAI.damageAmount = 50;
			maxBolts = 3;
			break;
		}
	}

	void LateUpdate() {
		spell.UpdateAim();
		UpdateChargeFire();
	}

	private bool IsSpellReady() {
		//do we have enough ammo to fire
		if(spell.GetAmmo() < ammoPerShot)
			return false;
		//is it too soon to fire the next projectile
		if(timeSinceShot < fireRate)
			return false;

		return true;
	}

	private void UpdateChargeFire() {

		timeSinceShot += Time.deltaTime;
		spell.isReady = IsSpellReady();
		// Charging is blocked while the number of bolts is at maxBolts.
		bool wandReady = spell.wandManager.IsWandReady() && spell.isReady && boltAI.GetNumBolts() < maxBolts;
		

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

		//we're charging and past min charge amount
		if(isCharging && timeCharging > timeTillCharged) {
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


	private void FireProjectile() {
		GameObject proj = spell.FireProjectile(projectileType, spread, ammoPerShot);
		BoltProjectile bp = proj.GetComponentInChildren<BoltProjectile>();
		boltAI.AddBolt(bp);

	}

}
