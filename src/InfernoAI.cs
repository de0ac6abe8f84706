/*
 * A pooled object that Fire places at an origin, giving it a home at an air voxel found near a
 * point 3 units ahead along the aim line. Each frame Update glides it home at 3 units per second.
 * Once it is 0.25 s old, it launches pooled projectiles at the closest vision target every
 * secondsPerAttack, and it kills its Damageable after timeToExpire. OnDie stops all updates, shows
 * the death effect and returns the object to the pool 4 s later. ResetPoolState clears the flags
 * and timers before reuse.
 */
using UnityEngine;
using System.Collections;
using radium;

public class InfernoAI : MonoBehaviour, IProjectile {

  public PooledType pooledType = PooledType.INFERNO_AI;
  public PooledType projectileType = PooledType.INFERNO_SHOT;

  [HideInInspector]
  public float secondsPerAttack = 0.2f;
  [HideInInspector]
  public float timeToExpire = 30f;

  public AIVision vision;
  PotentialTarget currentTarget;

  public GameObject deathEffect;
  public GameObject effects;

  [Header("Audio")]
  public AudioClip spawnClip;
  float spawnVolume = 1f;
  public AudioClip dieClip;
  float dieVolume = 1f;
  public AudioClip loopClip;

  AudioSource source;
  AudioLoopFader loopFader;

  Vector3 home;
  bool atHome;
  bool dead;

  float timeSinceAttack;
  float timeAlive;

  void Awake() {
    source = SoundUtils.AddAudioSource(gameObject, true);
    loopFader = SoundUtils.AddLoopFader(
        gameObject, loopClip, true,
        0.2f, 0.2f);
    loopFader.loopingSource.volume = 0.25f;
  }

  void OnEnable() {
    loopFader.play = true;
    StartCoroutine(ScaleUp());
  }

  IEnumerator ScaleUp() {
    float timeScaling = 0;
    Vector3 scale = new Vector3(8, 8, 8);

    transform.localScale = Vector3.one;
    GetComponent<MeshRenderer>().enabled = true;

    while (true) {
      timeScaling += Time.deltaTime;

      // The scale grows linearly from 1 to 1 + 2/2 * 8 = 9 over 2 s; the last frame can overshoot
      // slightly, e.g. at 2.01 s it is about 9.04.
      transform.localScale = Vector3.one + timeScaling / 2 * scale;

      if (timeScaling < 2) {
        yield return null;
      } else {
        break;
      }
    }
  }

  void Update() {
    if (!dead) {
      MoveTowardsHome();
      Attack();
      CheckIfDead();
    }
  }

  void MoveTowardsHome() {
    if (atHome) { return; }
    transform.position = Vector3.MoveTowards(transform.position, home, Time.deltaTime * 3);

    // Within sqrt(0.5), about 0.71 units, counts as home, and movement then stops for the rest of
    // this life.
    atHome = (transform.position - home).sqrMagnitude < 0.5f;
  }

  void Attack() {
    if (timeAlive < 0.25f) { return; }

    effects.SetActive(true);

    timeSinceAttack += Time.deltaTime;
    // The target is refreshed every frame, and the timer keeps growing while there is none, so a
    // newly seen target is shot at once.
    currentTarget = vision.GetClosestActiveTarget();

    if (timeSinceAttack > secondsPerAttack && currentTarget != null) {
      timeSinceAttack = 0;

      LaunchProjectile(transform.position, currentTarget.target.targetTransform.position, currentTarget.target.targetTransform);
    }
  }

  public void OnDie() {
    StartCoroutine(Die());
  }

  IEnumerator Die () {
    // Setting dead first halts Update, so moving, attacking and the expiry check all stop during
    // the 4-second wait.
    dead = true;
    loopFader.play = false;
    gameObject.BroadcastMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
    deathEffect.SetActive(true);
    GetComponent<MeshRenderer>().enabled = false;

    source.PlayOneShot(dieClip, dieVolume);

    yield return new WaitForSeconds(4f);

    ObjectPool.instance.AddObjectToPool(pooledType, gameObject);
  }

  void CheckIfDead() {
    timeAlive += Time.deltaTime;

    if (timeAlive >= timeToExpire) {
      GetComponent<Damageable>().Kill();
    }
  }

  public void Fire (Vector3 origin, Vector3 targetPos, Transform target, Vector3 inSpread, bool autoTrajectory) {
    transform.position = origin;

    Vector3 toTarget = (targetPos - origin).normalized;
    TerrainManager terrain = TerrainManager.instance;
    // FindClosestAirBlock is searched from the voxel 3 units ahead of the origin toward the
    // target, with 10 as its limit argument.
    IntVec3 startVoxel = terrain.WorldSpaceToWorldVoxel(transform.position + toTarget * 3);
    IntVec3 homeVoxel = terrain.FindClosestAirBlock(startVoxel, 10);
    home = terrain.WorldVoxelToWorldSpace(homeVoxel);
    source.PlayOneShot(spawnClip, spawnVolume);
    loopFader.play = true;
  }

  /// <summary>
  /// The MeshRenderer hidden by Die is re-enabled by ScaleUp on the next OnEnable, not here.
  /// </summary>
  public void ResetPoolState() {
    atHome = false;
    dead = false;

    timeSinceAttack = 0;
    timeAlive = 0;

    deathEffect.SetActive(false);
    GetComponent<Damageable>().ResetPoolState();
  }


  public void LaunchProjectile (Vector3 startPos, Vector3 targetPos, Transform targetObj) {
    // Each spread axis is drawn uniformly from -0.05 to 0.05, and every IProjectile on the pooled
    // object receives the same spread.
    float spreadRange = 0.05f;

    GameObject go = ObjectPool.instance.GetObjectFromPool(projectileType);
    Vector3 spread;
    spread.x = Random.Range(-spreadRange, spreadRange);
    spread.y = Random.Range(-spreadRange, spreadRange);
    spread.z = Random.Range(-spreadRange, spreadRange);

    IProjectile[] projectiles = go.GetComponents<IProjectile>();

    foreach (IProjectile p in projectiles) {
      p.Fire(startPos, targetPos, targetObj, spread, true);
    }
  }
}
