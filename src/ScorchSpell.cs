/*
 * Runs a held-fire beam spell each LateUpdate in a fixed order. It checks readiness from ammo and
 * wand, sizes the beam toward the clamped aim point, aims, and raycasts from the camera for a
 * voxel above water. It then starts or stops the beam and drains ammo, draws the beam, and adds
 * heat at the tip. StartScorch reads the saved spell level to set heat radius, fire-starting and
 * impact damage. StopScorch hides the impact and silences audio, while beamLength shrinks back to
 * zero over the following frames.
 */
using UnityEngine;
using radium;

public class ScorchSpell : MonoBehaviour {
  public BaseSpell spell;

  [Header("Settings")]
  public GameObject originIcon;

  [Header("Audio")]
  public LoopingStartStopAudio beamAudio;

  public BeamGenerator beam;
  [Header("Beam Parts")]
  public float maxLength = 45f;

  [Header("Impact")]
  public GameObject impactObject;
  public AreaOfEffect impactAOE;

  Vector3 beamVector;

  float beamLength;
  float beamTgtLength;

  float ammoPacket = 5f;
  float timePerAmmoPacket = 0.15f;
  float timeSinceLastAmmoPacket;

  InputControl input;
  TotalRayCastHit hit;
  LayerMask raycastMask;
  TerrainManager terrain;

  HeatManager heatManager;
  int maxHeatDistance = 7;

  /// <summary>
  /// Starting true means the first LateUpdate without fire held runs StopScorch, which puts the
  /// impact object, audio and particles into their off state.
  /// </summary>
  bool scorchOn = true;
  bool touchingBlock = true;

  void Awake () {
    raycastMask = (1 << LayerMask.NameToLayer("VoxelTerrain") |
                   1 << LayerMask.NameToLayer("Ship") |
                   1 << LayerMask.NameToLayer("NPCs") |
                   1 << LayerMask.NameToLayer("NPCGhosts")
                  );
  }

  void Start () {
    input = InputControl.instance;
    heatManager = HeatManager.instance;
    terrain = TerrainManager.instance;
  }

  void OnDisable() {
    if (scorchOn) {
      StopScorch();
    }
  }

  void LateUpdate () {
    UpdateSpellReady();
    UpdateBeamLength();
    spell.UpdateAim();
    UpdateTouchingBlock();
    UpdateOnOffState();
    UpdateBeam();
    AddHeat();
  }

  void UpdateOnOffState () {
    // The origin icon only shows while the beam is off and a valid voxel is targeted, and it sits
    // at that voxel's center.
    if (touchingBlock && !scorchOn) {
      Vector3 voxelCenter = terrain.WorldVoxelToWorldSpace(hit.voxelHit.voxelPosition);
      originIcon.SetActive(true);
      originIcon.transform.rotation = Quaternion.identity;
      originIcon.transform.position = voxelCenter;
    } else {
      originIcon.SetActive(false);
    }

    if (!scorchOn && input.fireHold && spell.isReady) {
      StartScorch();
    }

    if (scorchOn) {
      if (!input.fireHold || !spell.isReady) {
        StopScorch();
      }
    }

    if (scorchOn) {
      timeSinceLastAmmoPacket += Time.deltaTime;
      // StartScorch presets the timer to timePerAmmoPacket, so the first packet is charged on the
      // frame the beam starts; after that 5 ammo every 0.15 s is about 33 per second.
      if (timeSinceLastAmmoPacket >= timePerAmmoPacket) {
        timeSinceLastAmmoPacket = 0;
        spell.ConsumeAmmo(ammoPacket);
      }
    }
  }

  void UpdateTouchingBlock () {
    touchingBlock = false;
    if(spell.isReady) {

      bool cast = terrain.TotalRayCast(
          spell.mainCamTransform.position,
          spell.mainCamTransform.forward,
          maxLength,
          out hit,
          raycastMask
          );

      if (cast && hit.touchedVoxel && hit.useVoxelRay && hit.point.y > terrain.waterLevel) {
        touchingBlock = true;
      }
    }
  }

  void AddHeat () {
    // Heat is added only while the beam is on and within 1 unit of its target length; levels 0 and
    // 1 set maxHeatDistance to 0, which skips it.
    if (!scorchOn || beamLength <= beamTgtLength - 1) { return; }
    if (maxHeatDistance <= 0) { return; }

    // This works out to 5 heat per second, spread over the frames.
    float amt = Time.deltaTime * 5f;

    Vector3 point = spell.barrelOrigin.transform.position + beamVector;

    heatManager.AddHeatToArea(point, amt, maxHeatDistance);
  }

  void UpdateBeamLength () {
    // Example: an aim point 60 units away is clamped to 45 (maxLength).
    beamVector = Vector3.ClampMagnitude(spell.aimTargetPos - spell.barrelOrigin.transform.position, maxLength);

    if (scorchOn) {
      beamTgtLength = beamVector.magnitude;
      // The beam snaps shorter at once, grows at 100 units per second while on, and retracts at
      // 200 while off, so growing from 0 to 45 takes 0.45 s.
      if (beamLength > beamTgtLength) {
        beamLength = beamTgtLength;
      } else {
        beamLength = Mathf.MoveTowards(beamLength, beamTgtLength, Time.deltaTime * 100);
      }
    } else {
      beamLength -= Time.deltaTime * 200;
      beamLength = Mathf.Max(beamLength, 0);
    }
    // Rescaling to the current beamLength makes AddHeat use the visible tip rather than the aim
    // point.
    beamVector = beamVector.normalized * beamLength;
  }

  void UpdateBeam () {
    beam.UpdateBeam(spell.barrelOrigin.transform.position, spell.aimVector, beamLength, beamTgtLength);
    float v = scorchOn ? 1 : 0;
    beam.lightScale = Mathf.MoveTowards(beam.lightScale, v, 25 * Time.deltaTime);

    // The impact sits 0.1 units off the surface along the last hit's normal; hit is only refreshed
    // while the spell is ready.
    impactObject.transform.position = beam.GetWorldPointOnBeam(1) + hit.normal * 0.1f;
    impactObject.transform.rotation = Quaternion.LookRotation(hit.normal, Vector3.up);
    // Area damage applies only once the beam reaches 90% of its target length.
    impactAOE.enabled = (beamLength / beamTgtLength) > 0.9f;
  }

  public void StartScorch () {
    scorchOn = true;
    timeSinceLastAmmoPacket = timePerAmmoPacket;
    impactObject.SetActive(true);
    beam.enabled = true;
    beamAudio.On();
    beam.ToggleParticles(true);

    int spellLevel = SaveLoad.instance.GetInt(SpellType.spellLevelKeys[(int) SpellType.Spell.SCORCH]);

    // Levels outside 0–3 leave the previous heat, fire and damage values in place.
    switch (spellLevel) {
      case 0:
      case 1:
        maxHeatDistance = 0;
        impactAOE.doStartFire = false;
        impactAOE.damage.amount = 10;
        break;

      case 2:
        maxHeatDistance = 3;
        impactAOE.doStartFire = false;
        impactAOE.damage.amount = 20;
        break;

      case 3:
        maxHeatDistance = 6;
        impactAOE.doStartFire = true;
        impactAOE.damage.amount = 20;
        break;

      default:
        break;
    }
  }

  public void StopScorch () {
    scorchOn = false;
    impactObject.SetActive(false);
    beamAudio.Off();
    beam.ToggleParticles(false);
  }

  public void UpdateSpellReady () {
    // Ready needs at least one ammo packet of 5 and a ready wand.
    spell.isReady = spell.GetAmmo() >= ammoPacket && spell.wandManager.IsWandReady();
  }
}
