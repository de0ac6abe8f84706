/*
 * Deals fire damage to anything on the Player layer that enters this trigger, at most once per
 * three-second cooldown, and can play a hit sound.
 */
using UnityEngine;

public class KillOnTouch : MonoBehaviour
{
    void Start()
    {
        // This replaces any mask set in the inspector with the Player layer alone.
        layersToDamage = (1 << LayerMask.NameToLayer("Player"));
        source = SoundUtils.AddAudioSource(gameObject, false);
    }

    void Update()
    {
        timeSinceKill += Time.deltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        // is object in the allowed layer?
        if ((1 << other.gameObject.layer & layersToDamage) == 0)
        {
            return;
        }

        // The timer starts at zero, so no damage lands in the first three seconds. It also resets
        // when no Damageable is found.
        if (timeSinceKill > 3.0f)
        {
            Damageable dmg = Damageable.FindDamageable(other);
            if (dmg)
            {
                dmg.AddDamage(new Damage(hitPoints, DamageType.FIRE));

                if (hitClip != null)
                {
                    source.PlayOneShot(hitClip, hitVol);
                }
            }
            timeSinceKill = 0.0f;
        }
    }

    
    public AudioClip hitClip;
    public LayerMask layersToDamage;

    private AudioSource source;
    float hitVol = 1.0f;
    float timeSinceKill;

    public int hitPoints = 50;
}
