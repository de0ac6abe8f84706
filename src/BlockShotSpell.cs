/*
 * Lets the wand pull a block to a hold point and throw it as a projectile. A state machine with
 * idle, return and hold states is built in Start and runs each LateUpdate after the ready flag and
 * aim are refreshed. The states drive UpdateBlock, DropBlock and FireBlock, which share the
 * grabbingBlock flag, the block material and the grab timer. Releasing early turns the block into
 * pooled debris. Firing spends ammo through BaseSpell and tunes the shot by the saved spell level.
 */
using UnityEngine;

public class BlockShotSpell : MonoBehaviour {

  public static float GRAB_SPEED = 10;
  public static float MAX_GRAB_DIST = 10;

  public BaseSpell spell;

  public GameObject block;
  public GameObject blockWrapper;
  public Transform holdPoint;
  public PooledType projectileType;

  [Header("Settings")]
  public int ammoPerShot = 15;

  byte mat;
  /// <summary>
  /// Seconds since GrabBlock; the block stays in place for the first 0.1 s before moving toward the
  /// hold point.
  /// </summary>
  float timeGrabbingBlock;

  [HideInInspector]
  public bool grabbingBlock = false;

  [Header("Audio")]
  public AudioClip grabClip;
  float grabVol = 0.8f;

  public AudioClip dropClip;
  float dropVol = 1f;

  public AudioClip holdLoop;
  float holdVol = 0.4f;

  public AudioClip releaseClip;
  float releaseVol = 0.5f;

  [HideInInspector]
  public AudioSource source;
  [HideInInspector]
  public AudioLoopFader loopSource;

  [HideInInspector]
  public InputControl input;
  StateMachine stateMachine;

  void Awake () {
    source = SoundUtils.AddAudioSource(gameObject, false);
    loopSource = SoundUtils.AddLoopFader(
        gameObject, holdLoop, false,
        0.1f, 0.1f);
    loopSource.maxVolume = holdVol;
  }

  void Start () {
    input = InputControl.instance;

    stateMachine = new StateMachine(this);
    stateMachine.AddState(new BlockShotIdle());
    stateMachine.AddState(new BlockShotReturn());
    stateMachine.AddState(new BlockShotHold());
  }


  void OnEnable () {
    block.SetActive(false);

    // OnEnable runs before Start on the first enable, when no state machine exists yet, so only
    // later re-enables reset it to Idle.
    if (stateMachine != null) {
      stateMachine.TransitionTo(StateLabel.Idle);
    }
  }
  void OnDisable () {
    // Disabling mid-grab drops the held block as debris instead of leaving it hidden.
    if (grabbingBlock) {
      DropBlock();
    }
  }


  void LateUpdate () {
    UpdateSpellReady();
    spell.UpdateAim();

    stateMachine.Update();
  }

  /* ------------------------------ BLOCK ------------------------------ */
  public void UpdateBlock() {
    if (!grabbingBlock) { return; }

    timeGrabbingBlock += Time.deltaTime;

    if (timeGrabbingBlock > 0.1f) {
      // Move towards hold point;
      float moveAmt = GRAB_SPEED * Time.deltaTime;
      block.transform.position = Vector3.MoveTowards(
          block.transform.position,
          holdPoint.position,
          moveAmt);
    }
    // Scale shrinks from 1 toward 0.2 at 2 per second, reaching 0.2 after 0.4 s, regardless of the
    // move delay.
    block.transform.localScale = Vector3.one * Mathf.MoveTowards(
        block.transform.localScale.x,
        0.2f,
        2 * Time.deltaTime);
  }

  public void GrabBlock (byte inMat, Vector3 pos) {
    grabbingBlock = true;
    timeGrabbingBlock = 0;

    source.PlayOneShot(grabClip, grabVol);

    mat = inMat;
    block.SetActive(true);
    block.transform.rotation = Quaternion.identity;
    block.transform.position = pos;
    block.transform.localScale = Vector3.one;

    // Uses the grabbed material's texture offset so the held block shows that material; mat must
    // be a valid index into this table.
    Vector2 matOffsets = UVData.uv_offsets_per_mat[(int) mat];
    Renderer r = block.GetComponent<Renderer>();
    r.material.SetTextureOffset("_MainTex", matOffsets);
  }

  public void DropBlock() {
    grabbingBlock = false;
    block.SetActive(false);
    // Hands the block's position, rotation and scale to pooled debris with an upward impulse; the
    // debris is activated only after it is configured.
    GameObject blockGO = ObjectPool.instance.GetObjectFromPool(
        PooledType.TERRAIN_DEBRIS, block.transform.position,
        false);
    blockGO.transform.rotation = block.transform.rotation;
    blockGO.transform.localScale = block.transform.localScale;
    TerrainDebris td = blockGO.GetComponent<TerrainDebris>();
    td.SetMaterialAndImpulse(mat, Vector3.up);
    td.playSpawnClip = false;
    blockGO.SetActive(true);

    source.PlayOneShot(dropClip, dropVol);
  }

  public void FireBlock() {
    source.PlayOneShot(releaseClip, releaseVol);

    grabbingBlock = false;
    block.SetActive(false);

    FireProjectile();
  }

  public void UpdateSpellReady () {
    // Ready only with at least ammoPerShot ammo and a ready wand; 14 ammo against the default 15
    // gives false.
    spell.isReady = spell.GetAmmo() >= ammoPerShot && spell.wandManager.IsWandReady();
  }

  void FireProjectile() {

    // Zero spread sends the shot straight at the current aim point, and this call also triggers
    // the fire animation and spends ammoPerShot.
    GameObject blockShot = spell.FireProjectile(projectileType, 0, ammoPerShot);
    // Expects the area effect on the pooled shot's first child and the line projectile on its
    // root.
    AreaOfEffect aoe = blockShot.transform.GetChild(0).GetComponent<AreaOfEffect>();
    LineProjectile line = blockShot.GetComponent<LineProjectile>();
    int spellLevel = SaveLoad.instance.GetInt(SpellType.spellLevelKeys[(int)SpellType.Spell.BLOCK_SHOT]);

    // Levels 0 and 1 share the weakest settings, and only level 3 starts fires and breaks terrain.
    // Any other level keeps the pooled object's existing values.
    switch (spellLevel) {
      case 0:
      case 1:
        aoe.doStartFire = false;
        aoe.bombVoxels = false;
        aoe.doDestroyVoxels = false;
        aoe.damage.amount = 40;
        line.speed = 20;
        break;

      case 2:
        aoe.doStartFire = false;
        aoe.bombVoxels = false;
        aoe.doDestroyVoxels = false;
        aoe.damage.amount = 50;
        line.speed = 30;
        break;

      case 3:
        aoe.doStartFire = true;
        aoe.bombVoxels = true;
        aoe.doDestroyVoxels = true;
        aoe.damage.amount = 60;
        line.speed = 40;
        break;

      default:
        break;
    }
  }
}
