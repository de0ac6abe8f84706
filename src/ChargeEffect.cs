/*
 * Drives a charge-up visual and sound. StartCharging resets the timer and starts the silent loop.
 * Update then grows chargeObject along scaleAnim and raises the loop's pitch and volume over
 * timeLimit seconds. Once timeTillCharged passes, it plays the ready clip once, stops the loop and
 * sends TurnOff to the effects. After StopCharging clears isCharging, the next Update zeroes the
 * scale and timer. Awake must run before the other methods because it creates both AudioSources.
 */
using UnityEngine;

public class ChargeEffect : MonoBehaviour {

  [Header("Scale Object")]
  public Transform chargeObject;
  public float size = 2f;
  public AnimationCurve scaleAnim;

  [Header("Charge Audio")]
  public AudioClip chargeLoop;
  public float chargeVolume = 1f;
  public AudioClip readyClip;
  public float pitchOffset = 1.5f;
  public float readyVolume = 1f;
  AudioSource loopSource;
  AudioSource readySource;

  [Header("Charge Effects")]
  public GameObject effects;

  public bool isCharging;
  bool charged;

  float timeTillCharged = 1.5f;
  float timeLimit = 3f;
  /// <summary>
  /// Set from the default 3 s in Awake and from the time StartCharging gives.
  /// </summary>
  float invTimeLimit;

  float timeSinceOn;
  Vector3 scale;
  /// <summary>
  /// Starting true makes the first Update without charging collapse chargeObject to zero scale.
  /// </summary>
  bool wasOn = true;

  void Awake () {
    invTimeLimit = 1f / timeLimit;

    loopSource = gameObject.AddComponent<AudioSource>();
    loopSource.playOnAwake = false;
    loopSource.loop = true;
    loopSource.clip = chargeLoop;
    loopSource.spatialBlend = 0;
    loopSource.volume = chargeVolume;

    readySource = gameObject.AddComponent<AudioSource>();
    readySource.loop = false;
    readySource.playOnAwake = false;
    readySource.clip = readyClip;
    readySource.spatialBlend = 0;
  }

  void Update () {
    if (isCharging) {
      wasOn = true;
      timeSinceOn += Time.deltaTime;
      // Example with timeLimit 3: after 1.5 s normedTime is 0.5, so pitch is 0.25 + 1.5 = 1.75 and
      // volume is half of chargeVolume; past 3 s both stay at their maximum.
      float normedTime = Mathf.Min(timeSinceOn * invTimeLimit, 1f);
      float evalScale = scaleAnim.Evaluate(normedTime) * size;
      scale.Set(evalScale, evalScale, evalScale);
      chargeObject.localScale = scale;

      loopSource.pitch = Mathf.Pow(normedTime, 2) + pitchOffset;
      loopSource.volume = normedTime * chargeVolume;

      // The charged latch makes the ready clip and TurnOff fire once per charge, not every later
      // frame.
      if (timeSinceOn > timeTillCharged && !charged) {
        charged = true;
        readySource.PlayOneShot(readyClip, readyVolume);
        loopSource.Stop();
        effects.BroadcastMessage("TurnOff");
      }
    } else if (wasOn) {
      charged = false;
      chargeObject.localScale = Vector3.zero;
      wasOn = false;
      timeSinceOn = 0;
    }
  }

  public void StartCharging (float timeToCharge, float totalTime) {
    isCharging = true;
    charged = false;
    loopSource.volume = 0;
    loopSource.Play();

    timeTillCharged = timeToCharge;
    timeLimit = totalTime;
    invTimeLimit = 1f / timeLimit;

    timeSinceOn = 0;
    effects.BroadcastMessage("TurnOn", SendMessageOptions.DontRequireReceiver);
  }

  public void StopCharging () {
    loopSource.Stop();

    isCharging = false;
    effects.BroadcastMessage("TurnOff");
  }
}
