/*
 * Fires short lightning bursts through BeamGenerator components. Update picks the cooldown and
 * damage from the saved spell level. LateUpdate runs in a fixed order: refresh readiness, size the
 * beam, aim, start or stop the zap, then drive the beams. A zap starts when fire is held and the
 * spell is ready, and it spends all mana. It deals area damage and dents the terrain once, 0.2 s
 * in, and ends after zapTime.
 */
using UnityEngine;

public class ZapSpell : MonoBehaviour {

    public BaseSpell spell;
    float timeSinceShot;
    float timePerShot = 1.0f;
    const float zapTime = 0.5f;
    const float ammoPerShot = 200f;
    float timeZapping;
    /// <summary>
    /// Starts true, so the first frames act as a zap that does no damage, because damaged also
    /// starts true. That zap ends through StopZap, which switches the beam parts off.
    /// </summary>
    bool zapOn = true;
    int lvl;
    const float dmgRadius = 1.5f;

    bool damaged = true;
    Damage damage;
    bool dmgFalloff;

    [Header("Audio")]
    public AudioClip zapClip;
    AudioSource source;
    const float zapVolume = 0.3f;

    [Header("Beam Parts")]
    public BeamGenerator[] beams;
    public GameObject[] subBeams;
    float beamLength;

    [Header("Impact")]
    public GameObject impactObject;
    Vector3 hitPoint;
    Vector3 beamVector;

    InputControl input;
    TerrainManager terrain;



    void Awake() {
        source = SoundUtils.AddAudioSource(gameObject, false);
        damage.type = DamageType.ENERGY;
        terrain = TerrainManager.instance;
    }

    void Start() {
        input = InputControl.instance;
    }

    void OnEnable() {
        // Sets a full cooldown, so the spell can fire as soon as it is enabled.
        timeSinceShot = timePerShot;
    }

    void OnDisable() {
        if (zapOn) {
            StopZap();
        }
    }

    void Update() {
        lvl = SaveLoad.instance.GetInt(SpellType.spellLevelKeys[(int)SpellType.Spell.ZAP]);

        // Levels 0 and 1 share a 3 s cooldown. Any level outside 0 to 3 keeps the last values.
        switch (lvl) {
            case 0:
            case 1:
            timePerShot = 3f;
            damage.amount = 30;
            break;
            case 2:
            timePerShot = 1f;
            damage.amount = 30;
            break;

            case 3:
            timePerShot = 1f;
            damage.amount = 60;
            break;
        }
    }

    void LateUpdate() {
        UpdateSpellReady();
        UpdateBeamLength();
        spell.UpdateAim();
        UpdateOnOffState();
        UpdateBeam();
    }

    void UpdateOnOffState() {
        if (!zapOn && input.fireHold && spell.isReady) {
            StartZap();
        }

        if (zapOn) {
            timeZapping += Time.deltaTime;

            // Damage is applied once per zap, 0.2 s after it starts, at the hit point chosen in
            // StartZap.
            if (!damaged && timeZapping >= 0.2f) {
                damaged = true;

                DamageManager.instance.DamageEnemies(hitPoint, damage, dmgRadius, dmgFalloff);
                radium.IntVec3 pointVox = terrain.WorldSpaceToWorldVoxel(hitPoint);
                terrain.BombTerrain(pointVox, Vector3.zero, TerrainBombSize.SMALL);
            }

            if (timeZapping >= zapTime) {
                StopZap();
            }
        }
    }

    void UpdateBeamLength() {
        if (zapOn) {
            // The beam runs from the barrel to the fixed hit point, capped at the auto-aim range.
            // It is drawn at 95% of that length, so a 20 m hit gives 19 m.
            beamVector = Vector3.ClampMagnitude(hitPoint - spell.barrelOrigin.transform.position, spell.maxAutoAimDist);
            beamLength = beamVector.magnitude * 0.95f;
        }
        else {
            beamLength = 0;
        }
    }

    void UpdateBeam() {
        var lightV = (zapOn) ? 1 : 0;
        for (int i = 0; i < beams.Length; i++) {
            beams[i].UpdateBeam(spell.barrelOrigin.transform.position, beamVector, beamLength, spell.maxAutoAimDist);
            // At 25 per second the light scale fades between 0 and 1 in about 0.04 s.
            beams[i].lightScale = Mathf.MoveTowards(beams[i].lightScale, lightV, 25f * Time.deltaTime);
        }
        // u = 1 is the beam tip, so the impact effect follows the end of the bent beam.
        impactObject.transform.position = beams[0].GetWorldPointOnBeam(1);
    }
 

    public void StartZap() {
        zapOn = true;
        timeSinceShot = 0;
        damaged = false;
        impactObject.SetActive(true);
        source.pitch = Random.Range(0.80f, 1.50f);
        source.PlayOneShot(zapClip, zapVolume);
        timeZapping = 0f;
        spell.ConsumeAllMana();
        // The target is fixed when the zap starts, so the beam does not follow later aim changes.
        hitPoint = spell.aimTargetPos;

        for (int i = 0; i < beams.Length; i++) {
            beams[i].enabled = true;
            beams[i].ToggleParticles(true);
            for (int attachIndex = 0; attachIndex < beams[i].attachments.Length; attachIndex++) {
                // Random attachment points make each zap branch from a different place along the
                // beam.
                beams[i].attachments[attachIndex].percentAlongBeam = Random.Range(0.25f, 0.85f);
            }
        }

        for (int i = 0; i < subBeams.Length; i++) {
            subBeams[i].SetActive(true);
        }
    }


    public void StopZap() {
        zapOn = false;
        impactObject.SetActive(false);

        for (int i = 0; i < beams.Length; i++) {
            beams[i].ToggleParticles(false);
        }

        for (int i = 0; i < subBeams.Length; i++) {
            subBeams[i].SetActive(false);
        }
    }

    public void UpdateSpellReady() {
        timeSinceShot += Time.deltaTime;
        // Firing needs more than 200 ammo, a ready wand and an elapsed cooldown.
        spell.isReady =
                spell.GetAmmo() > ammoPerShot &&
                spell.wandManager.IsWandReady() &&
                timeSinceShot >= timePerShot;
    }


}
