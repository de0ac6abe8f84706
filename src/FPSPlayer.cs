/*
 * Runs the local player's survival state each frame: digestion and hunger, health regeneration,
 * incoming damage, pain feedback and three regenerating ammo pools. Awake gathers sibling
 * components and turns off the Damageable's own damage subtraction. Start registers the player and
 * inventory with LocalPlayerRegistry and initializes the ammo containers. Update then runs
 * digestion, passive effects, regeneration, damage and pain in that order, and ends by
 * regenerating mana, adamant and flamestone at rates scaled by active effects. Other scripts spend
 * ammo through the Use and Get methods, feed the player through EatItem, and read painAmount and
 * painType.
 */
using UnityEngine;
using System.Collections.Generic;
public class FPSPlayer : MonoBehaviour
{
    public WandManager wandManager;
    public Transform fpsCamTransform;
    [HideInInspector]public FPSMovement fpsMovement;
    public SmoothMouseLook mouseLook;
    public FPSPlayerCamera playerCam;
    [HideInInspector]public Damageable damageable;
    [HideInInspector]public PlayerInventory inventory;
    PlayerAudio playerAudio;
    /// <summary>
    /// Set to Time.time on every processed hit; health regeneration waits until healthRegenDelay
    /// seconds have passed since then.
    /// </summary>
    float timeLastDamaged;
    /// <summary>
    /// Keeps growing while regeneration is blocked, so the first heal after a block can land as
    /// soon as the other conditions pass.
    /// </summary>
    float timeSinceHealthRegen;
    private float healthRegenDelay = RI.HEALTH_REGEN_DELAY;
    private float healthRegenRate = RI.HEALTH_REGEN_RATE;
    /// <summary>
    /// Each pool has its own regeneration rate and delay; other code reaches the amounts only
    /// through the Get and Use methods below.
    /// </summary>
    AmmoContainer mana = new AmmoContainer(Collectables.MANA, RI.MANA_REGEN_RATE, RI.MANA_REGEN_DELAY);
    AmmoContainer adamant = new AmmoContainer(Collectables.ADAMANT, RI.ADAMANT_REGEN_RATE, RI.ADAMANT_REGEN_DELAY);
    AmmoContainer flamestone = new AmmoContainer(Collectables.FLAMESTONE, RI.FLAMESTONE_REGEN_RATE, RI.FLAMESTONE_REGEN_DELAY);
    [HideInInspector]
    public HungerSlot stomach;
    /// <summary>
    /// A second queued meal; while it is set, StomachFull reports true and EatItem refuses more
    /// food.
    /// </summary>
    public PlayerResource backupItem;
    /// <summary>
    /// isFed from the previous frame, so the empty-stomach message and sound fire once per
    /// fed-to-empty change, not every frame.
    /// </summary>
    bool wasFed;
    public float eatingSpeed = RI.EATING_SPEED;
    bool isFed;
    private float timeSinceHungry;
    private float timeHungryPerDamage = RI.HUNGER_SEC_PER_DMG;
    public PassiveEffects passiveEffects;
    [HideInInspector]
    public DamageType painType;
    [HideInInspector]
    public float painAmount;
    /// <summary>
    /// Peak that painAmount climbs toward; UpdatePain resets it to 0 once reached.
    /// </summary>
    float painTarget;
    /// <summary>
    /// Starts at -1 so the very first hit always plays a sound.
    /// </summary>
    float playHitSoundTimer = -1;
    [HideInInspector]
    public List<AITarget> aimTargets;
    void Awake()
    {
        fpsMovement = GetComponent<FPSMovement>();
        damageable = GetComponent<Damageable>();
        // ApplyDamage subtracts each hit (after shields and difficulty), so the Damageable must not
        // subtract it as well, whatever the prefab left set.
        damageable.autoTakeDamage = false;
        inventory = GetComponent<PlayerInventory>();
        playerAudio = PlayerAudio.instance;
        playerAudio.AssignPlayer(this);
        passiveEffects = new PassiveEffects(this);
    }
    /// <summary>
    /// Runs after every Awake in the loaded scene, so LocalPlayerRegistry.instance and the
    /// inventory fetched in Awake are ready here.
    /// </summary>
    void Start()
    {
        LocalPlayerRegistry.instance.player = this;
        LocalPlayerRegistry.instance.inventory = inventory;
        mana.Initialize(inventory, this.damageable);
        adamant.Initialize(inventory, this.damageable);
        flamestone.Initialize(inventory, this.damageable);
        stomach = new HungerSlot();
        aimTargets = new List<AITarget>(200);
        ArgonMain.instance.AssignPlayer(this);
    }
    void Update()
    {
        // Digestion and passive effects update first so that RegenerateHealth sees this frame's
        // isFed and poison state.
        UpdateDigestion();
        passiveEffects.Update();
        RegenerateHealth();
        ApplyDamage();
        UpdatePain();
        //Update ammo containers
        float manaModifier = passiveEffects.Traumatized() ? RI.TRAUMA_MANA_RATE : 1f;
        manaModifier *= passiveEffects.Hungry() ? RI.HUNGER_MANA_RATE : 1f;
        mana.Update(manaModifier);
        adamant.Update(passiveEffects.BoostEarth() ? RI.BOOST_ADAMANT : 1f);
        flamestone.Update(passiveEffects.BoostFlamestone() ? RI.BOOST_FLAMESTONE : 1f);
    }
    void UpdateDigestion()
    {
        // At zero hit points digestion stops and the player counts as unfed.
        if (damageable.hitPoints <= 0f)
        {
            isFed = false;
            return;
        }
        // When the current meal is used up, the queued meal moves in with a full amount and the
        // queue slot frees up.
        if (stomach.amountLeft <= 0.0f && backupItem != null)
        {
            stomach.item = backupItem;
            stomach.amountLeft = 1.0f;
            backupItem = null;
        }
        isFed = stomach.amountLeft > 0.0f;
        if (wasFed && !isFed)
        {
            HUDNotifications.instance.AddMessage("Stomach is empty.", false);
            PlayerAudio.instance.PlayHungrySound();
        }
        wasFed = isFed;
        // Drains every frame, even when already empty, so amountLeft stays at or below zero until
        // food arrives.
        stomach.amountLeft -= eatingSpeed * Time.deltaTime;
        if (!isFed)
        {
            timeSinceHungry += Time.deltaTime;
        }
        else
        {
            timeSinceHungry = 0.0f;
        }
        // While unfed, HUNGER_DMG is dealt once every timeHungryPerDamage seconds; eating resets
        // the count.
        if (timeSinceHungry > timeHungryPerDamage)
        {
            timeSinceHungry = 0.0f;
            damageable.AddDamage(RI.HUNGER_DMG, DamageType.BLUDGEON);
            HUDNotifications.instance.AddMessage("I am starving!", false);
        }
    }
    public void HealPlayer(int healAmount)
    {
        damageable.Heal(healAmount);
    }
    public bool EatItem(PlayerResource consumable)
    {
        if (backupItem == null)
        {
            if (stomach.item == null)
            {
                stomach.item = consumable;
                stomach.amountLeft = 1.0f;
                backupItem = null;
            }
            else
            {
                backupItem = consumable;
            }
            string message = "Ate " + inventory.GetLabel(consumable.type);
            HUDNotifications.instance.AddMessage(message, consumable.icon, true);
            PlayerAudio.instance.PlayEatSound();
            switch (consumable.type)
            {
                case Collectables.BLOODCAP:
                    {
                        damageable.Heal(RI.BLOODCAP_HEAL);
                        HUDNotifications.instance.AddMessage("+" + RI.BLOODCAP_HEAL.ToString() + " Health", true);
                        break;
                    }
                case Collectables.RIPE_COB:
                    {
                        damageable.Heal(RI.RIPECOB_HEAL);
                        HUDNotifications.instance.AddMessage("+" + RI.RIPECOB_HEAL.ToString() + " Health", true);
                        break;
                    }
                case Collectables.SQUASH:
                    {
                        damageable.Heal(RI.SQUASH_HEAL);
                        HUDNotifications.instance.AddMessage("+" + RI.SQUASH_HEAL.ToString() + " Health", true);
                        break;
                    }
                case Collectables.WILD_BULB:
                    {
                        FillAllManaBars();
                        HUDNotifications.instance.AddMessage("All mana filled!", true);
                        break;
                    }
                case Collectables.GURGLEWEED:
                    {
                        fpsMovement.timeUnderwater = 0;
                        break;
                    }
                default:
                    break;
            }
            // isFed still holds last frame's value here, so eating on an empty stomach unlocks the
            // achievement.
            if (!isFed)
            {
                SteamAchievements.instance.SetAchievementUnlocked(Achievement.STARVING);
            }
            SteamAchievements.instance.AddToStat(SteamStatID.FOOD_EATEN, 1);
            return true;
        }
        else
        {
            return false;
        }
    }
    public void SetStomachEmpty()
    {
        stomach.item = null;
        stomach.amountLeft = 0.0f;
        backupItem = null;
    }
    public bool StomachFull()
    {
        return backupItem != null;
    }
    void RegenerateHealth()
    {
        if (damageable.hitPoints <= 0f)
        {
            return;
        }
        timeSinceHealthRegen += Time.deltaTime;
        if (damageable.hitPoints < damageable.maxHitPoints && isFed && !passiveEffects.Poisoned() && timeLastDamaged + healthRegenDelay < Time.time
            && timeSinceHealthRegen > healthRegenRate)
        {
            damageable.Heal(5f);
            timeSinceHealthRegen = 0f;
        }
    }
    private void UpdatePain()
    {
        if (painAmount < painTarget)
        {
            painAmount += Time.deltaTime * 3f;
            painTarget = painAmount >= painTarget ? 0f : painTarget;
        }
        else
        {
            painAmount -= Time.deltaTime * 0.15f;
            painAmount = painAmount < 0f ? 0f : painAmount;
        }
    }
    public float GetMana()
    {
        return mana.amount;
    }
    public bool UseMana(float amount)
    {
        return mana.UseAmmo(amount);
    }
    public void UseAllMana()
    {
        mana.UseAll();
    }
    public float GetManaPercent()
    {
        // A 0 to 1 fraction, not a percentage: 25 of 100 gives 0.25.
        return mana.amount / mana.maxAmount;
    }
    public float GetAdamant()
    {
        return adamant.amount;
    }
    public bool UseAdamant(float amount)
    {
        return adamant.UseAmmo(amount);
    }
    public float GetFlamestone()
    {
        return flamestone.amount;
    }
    public bool UseFlamestone(float amount)
    {
        return flamestone.UseAmmo(amount);
    }
    public void ApplyDamage()
    {
        if (damageable.hitPoints <= 0f)
        {
            return;
        }
        bool amountOfDamageIsGreaterThanZero = false;
        for (int i = 0; i < damageable.damageTaken.Count; i++)
        {
            Damage incomingDamage = damageable.damageTaken[i];
            // Shield reductions are subtracted from 1. For example, reductions of 0.5 and 0.25
            // would leave a multiplier of 0.25.
            float incomingDmgMod = 1f;
            if (passiveEffects.EnergyShield() && incomingDamage.type == DamageType.ENERGY)
            {
                incomingDmgMod -= RI.ENERGY_SHIELD;
            }
            if (passiveEffects.HealthShield())
            {
                incomingDmgMod -= RI.HEALTH_SHIELD;
            }
            if (passiveEffects.Protected())
            {
                incomingDmgMod -= RI.PROTECTED;
            }
            incomingDamage.amount *= incomingDmgMod;
            // Difficulty scaling comes after shields; explorer mode takes precedence over hardcore
            // mode's 1.25 factor.
            if (passiveEffects.explorerMode)
            {
                incomingDamage.amount *= RI.EXPLORER_MODE;
            }
            else if (passiveEffects.hardcoreMode)
            {
                incomingDamage.amount *= 1.25f;
            }
            if (incomingDamage.type == DamageType.ACID)
            {
                passiveEffects.PoisonPlayer();
            }
            if (incomingDamage.amount > 0f)
            {
                amountOfDamageIsGreaterThanZero = true;
            }
            damageable.hitPoints -= incomingDamage.amount;
            timeLastDamaged = Time.time;
            // Hit size is measured as a percentage of max health. With 100 max, a 35 hit is 35%,
            // which sets the pain target to 1 and plays the big hurt sound; a 10 hit gives 0.5.
            float amountOfMaxHealthDamageDealt = (incomingDamage.amount / damageable.maxHitPoints) * 100f;
            float addPain = amountOfMaxHealthDamageDealt > 30f ? 1f : 0.5f;
            painTarget = addPain > painTarget ? addPain : painTarget;
            painType = incomingDamage.type;
            // Hurt sounds are spaced by a random 0.5 to 0.75 seconds. Drowning takes precedence,
            // and low health or a big hit chooses the big sound.
            if (Time.time > playHitSoundTimer)
            {
                playHitSoundTimer = Time.time + Random.Range(0.5f, 0.75f);
                if (fpsMovement.belowWater)
                {
                    playerAudio.PlayDrowning();
                }
                else if (damageable.hitPoints < 10.0f || amountOfMaxHealthDamageDealt > 30f)
                {
                    playerAudio.PlayHurtBig();
                }
                else
                {
                    playerAudio.PlayHurtSmall();
                }
            }
            playerCam.PainKick();
        }
        // Trauma is checked once after all hits and needs at least one hit above zero that leaves
        // 20 or fewer hit points.
        if (amountOfDamageIsGreaterThanZero && damageable.hitPoints <= 20f)
        {
            passiveEffects.TraumatizePlayer();
        }
        damageable.ClearDamage();
    }
    public void AddPainNoDamage()
    {
        painTarget = 1.5f;
        painType = DamageType.BLUDGEON;
    }
    public void FillAllManaBars()
    {
        mana.Fill();
        adamant.Fill();
        flamestone.Fill();
    }
}
