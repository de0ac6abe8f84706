using UnityEngine;

/// <summary>
/// Hold to charge and release to summon an inferno spirit; a charge past the maximum time fires by
/// itself.
/// </summary>
public class InfernoSpell : MonoBehaviour {

  public BaseSpell spell;

  [Header("Projectile Settings")]
  public PooledType projectileType;            // what projectile to spawn? 
  public ChargeEffect charge;

  bool isCharging;
  float timeCharging;

  float timeTillCharged = 1f;
  float maxChargeTime = 8f;

  int ammoPerShot = 80;

  InputControl input;

  void Start () {
    input = InputControl.instance;
  }

  void OnEnable () {
    timeCharging = 0;
    charge.gameObject.SetActive(true);
    charge.StopCharging();
  }

  void OnDisable () {
    isCharging = false;
    charge.StopCharging();
    charge.gameObject.SetActive(false);
  }

  void LateUpdate () {
    spell.UpdateAim();
    UpdateChargeFire();
  }

  void UpdateChargeFire () {
    spell.isReady = IsSpellReady();

    // Ammo readiness is stored on the spell, but a charge can only start while the wand is ready
    // too.
    bool isWandReady = spell.wandManager.IsWandReady() && spell.isReady;

    // If not already charging and fire is pressed, start charging
    if (!isCharging && input.firePress && isWandReady) {
      charge.StartCharging(timeTillCharged, maxChargeTime);
      isCharging = true;
    }

    // adjust timer
    if (isCharging) {
      timeCharging += Time.deltaTime;
    } else {
      timeCharging = 0f;
    }

    // If was charging and we release, but we haven't reached our time threshold.
    if (isCharging &&
        timeCharging < maxChargeTime && timeCharging < timeTillCharged && 
        !input.fireHold) {
      isCharging = false;
      charge.StopCharging();
    }

    // If we were charging and we released the fire button and we are past the threshold
    if (isCharging &&
        !input.fireHold &&
        timeCharging < maxChargeTime && timeCharging > timeTillCharged) {

      isCharging = false;
      charge.StopCharging();
      FireProjectile();
    }

    // If were charging and we are over our threshold
    if (isCharging && timeCharging > maxChargeTime) {
      isCharging = false;
      charge.StopCharging();
      FireProjectile();
    }
  }

  bool IsSpellReady () {
    // Readiness here checks only ammo; wand readiness is checked when a charge starts.
    if (spell.GetAmmo() < ammoPerShot) { return false; }

    return true;
  }

  void FireProjectile () {
    GameObject go = spell.FireProjectile(projectileType, 0, ammoPerShot);
    int spellLevel = SaveLoad.instance.GetInt(SpellType.spellLevelKeys[(int) SpellType.Spell.INFERNO]);

    InfernoAI ai = go.GetComponent<InfernoAI>();
    // Levels 0 and 1 get a 10 s spirit that attacks every 0.8 s; all higher levels get 20 s and
    // 0.5 s.
    ai.timeToExpire = spellLevel <= 1 ? 10f : 20f;
    ai.secondsPerAttack = spellLevel <= 1 ? 0.8f : 0.5f;
  }
}
