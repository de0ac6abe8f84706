/*
 * Tracks hit points for an object and turns incoming Damage values into hit point loss, feedback
 * sounds and a one-time death event. AddDamage scales each hit by explorer mode and a per-type
 * multiplier built in Start. It then either subtracts the hit at once or only records it for a
 * later TakeAllDamage, depending on autoTakeDamage. The recorded total and list are shared with
 * TakeAllDamage and ClearDamage, which empty them, while ResetPoolState restores full health and
 * re-arms the death event for reuse. Start must run first, because the multipliers and the audio
 * source are only set up there.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

[System.Serializable]
public struct Damage
{
    public float amount;
    public DamageType type;

    public Damage(float a, DamageType t)
    {
        amount = a;
        type = t;
    }

    /// <summary>
    /// Treats percent as a multiplier, so 0.5 halves the amount and 1 keeps it; any negative value
    /// zeroes the damage.
    /// </summary>
    public void ScaleByPercent(float percent)
    {
        amount = (percent >= 0) ? amount * percent : 0;
    }
}

public class Damageable : MonoBehaviour
{
    [Header("Resistances")]
    public bool invincible;
     [Range(0, 1)]
    public float bludgeonResistance;
     [Range(0, 1)]
    public float energyResistance;
     [Range(0, 1)]
    public float fireResistance;
     [Range(0, 1)]
    public float acidResistance;

    [Header("Hit Points")]
    public float maxHitPoints = 10;
    public float hitPoints = 10;
    public bool autoTakeDamage = true;
    [HideInInspector]
    public List<Damage> damageTaken = new List<Damage>();
    /// <summary>
    /// Damage multipliers indexed by the DamageType value, each 1 minus its resistance. Until Start
    /// fills them they are all 0, so any earlier hit scales to 0 and is dropped.
    /// </summary>
    float[] resistances = new float[4];
    public bool playHitChime = true;
    public bool takeSpreadAcidDmg = true;
    public bool takeSpreadFireDmg = true;
    public bool tellVisionWhenHit = true;
    public bool explorerMode;

    [Header("Trigger Vision When Hit")]
    public AIVision vision;

    [Header("Trigger Event When HitPoints<=0")]
    public UnityEvent deathEvent;
    /// <summary>
    /// Keeps deathEvent from firing more than once; only ResetPoolState clears it.
    /// </summary>
    bool died;
    AudioClip hitChime;
    AudioClip resistChime;
    AudioSource source;
    float timeLastHit;
    float hitPitch;
    bool resistWarned;
    AITarget aiTarget;

    [HideInInspector]
    public float damagePoints;
    void Start()
    {
        explorerMode = SaveLoad.instance.GetInt("explorer_mode") > 0;

        resistances[(int) DamageType.BLUDGEON] = 1 - bludgeonResistance;
        resistances[(int) DamageType.ENERGY] = 1 - energyResistance;
        resistances[(int) DamageType.FIRE] = 1 - fireResistance;
        resistances[(int) DamageType.ACID] = 1 - acidResistance;

        hitChime = Resources.Load("sounds/misc/hit_chime", typeof(AudioClip)) as AudioClip;
        resistChime = Resources.Load("sounds/misc/resist_chime", typeof(AudioClip)) as AudioClip;
        source = gameObject.AddComponent<AudioSource>();
        source.volume = 0.5f;
        source.spatialBlend = 0.5f;

        timeLastHit = Time.time;
        hitPitch = 1;

        aiTarget = GetComponent<AITarget>();
    }

    public void AddDamage(Damage damage)
    {
        if (invincible)
            return;

        if(explorerMode)
            damage.amount = damage.amount * 1.5f;

        // Worked example: 10 fire damage in explorer mode with fireResistance 0.25 becomes 10 ×
        // 1.5 × 0.75 = 11.25.
        float resist = resistances[(int)damage.type];
        damage.amount *= resist;
        // Fully resisted or zero hits stop here, with no record, sound, vision alert or death
        // check.
        if (damage.amount <= 0)
            return;

        // With autoTakeDamage off, hit points stay put until the owner calls TakeAllDamage; with
        // it on, TakeAllDamage only reports what was taken.
        if(autoTakeDamage)
            hitPoints -= damage.amount;

        // record damage
        damagePoints += damage.amount;
        damageTaken.Add(damage);

        // Chimes only play while still alive, so the killing blow makes no chime here.
        if (hitPoints > 0)
        {
            // Pitch rises 0.2 for hits less than a second apart and falls 0.2 otherwise, held
            // between 1 and 3; starting from 1, ten quick hits reach 3.
            if (Time.time - timeLastHit < 1)
                hitPitch += 0.2f;
            else
                hitPitch -= 0.2f;
            
            hitPitch = Mathf.Clamp(hitPitch, 1, 3);
            source.pitch = hitPitch;
                
            // A multiplier under 0.99 means this type has some resistance, so the resist chime
            // plays instead of the hit chime, and only the first resisted hit shows the HUD
            // message.
            if(resist < 0.99f)
            {
                if(playHitChime)
                    source.PlayOneShot(resistChime);
                if(!resistWarned)
                {
                    resistWarned = true;
                    HUDNotifications.instance.AddMessage("Damage Resisted!", false);
                }
            }
            else if(playHitChime)
            {
                source.PlayOneShot(hitChime);
            }
            timeLastHit = Time.time;
        }

        if(tellVisionWhenHit && vision != null)
            vision.timeSinceDamaged = 0;

        // With autoTakeDamage off, hit points only drop in TakeAllDamage, so this check fires on a
        // later hit that is not fully resisted.
        if (hitPoints <= 0 && deathEvent != null && !died)
        {
            died = true;
            
            if(aiTarget!=null)
                aiTarget.targetActive = false;
            
            deathEvent.Invoke();

        }
    }
    public void AddDamage(float amount, DamageType type)
    {
        AddDamage(new Damage(amount, type));
    }

    public void Heal(float amount)
    {
        // A dead object cannot be healed; otherwise the result is clamped to 0..maxHitPoints.
        if(hitPoints <= 0)
            return;
        
        hitPoints += amount;
        hitPoints = Mathf.Clamp(hitPoints, 0, maxHitPoints);
    }

    /// <summary>
    /// Returns and resets the total recorded since the last drain or ClearDamage. DarkMotherAI
    /// calls this every frame to react to hits.
    /// </summary>
    public float TakeAllDamage()
    {
        float damage = damagePoints;
        // With autoTakeDamage on, AddDamage has already subtracted this.
        if (!autoTakeDamage)
            hitPoints -= damage;
        damageTaken.Clear();
        damagePoints = 0;
        return damage;
    }


    /// <summary>
    /// Discards recorded damage without changing hit points.
    /// </summary>
    public void ClearDamage()
    {
        damageTaken.Clear();
        damagePoints = 0;
    }

    /// <summary>
    /// Deals ten times the current hit points as bludgeon damage through AddDamage, so
    /// invincibility, explorer scaling and bludgeon resistance still apply; full bludgeon
    /// resistance lets the object survive.
    /// </summary>
    public void Kill()
    {
        AddDamage(new Damage(hitPoints*10, DamageType.BLUDGEON));
    }

    /// <summary>
    /// Walks from the collider's transform up through its parents and returns the first Damageable
    /// found, or null if none is on the chain.
    /// </summary>
    public static Damageable FindDamageable(Collider c)
    {
        var hit = c.transform;
        while (hit != null)
        {
            var hitDamageable = hit.GetComponent<Damageable>();
            if (hitDamageable)
            {
                return hitDamageable;
            }

            if (hit.parent == null)
            {
                break;
            }
            else
            {
                hit = hit.parent.transform;
            }
        }

        return null;
    }

    /// <summary>
    /// Prepares a pooled object for reuse: full health, no recorded damage, and the death event
    /// armed again.
    /// </summary>
    public void ResetPoolState()
    {
        died = false;
        hitPoints = maxHitPoints;
        ClearDamage();
    }
}
