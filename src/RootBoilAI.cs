/*
 * Controls a stationary boil that fires its root spikes at the closest visible target. Spikes are
 * hidden at Start. While the boil has hit points, Update finds a target each frame and fires at
 * most one spike per second: the first unfired spike that is in range and facing the target.
 * Dropping to zero hit points, or a target coming within 7 units, starts Die, which stops the
 * ambient loop, destroys the spikes and destroys the boil 6 s later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RootBoilAI : MonoBehaviour {

    public RootSpike[] rootSpikes;
    public AIVision vision;
    private PotentialTarget target;
    
    [Header("Audio")]
    public AudioClip dieClip;
    private AudioSource source;

    public AudioClip ambientLoopClip;
    private AudioLoopFader loopFader;

    private float timePerAttack = 1f;
    private float timeSinceAttack;

    public GameObject deathEffects;

    private Damageable damageable;
    /// <summary>
    /// Set at the start of Die so the coroutine is started only once.
    /// </summary>
    private bool died;

    /// <summary>
    /// Static, so changing these values affects every boil.
    /// </summary>
    public static float ATTACK_DIST = 35f;
    public static float ATTACK_ANGLE = 45f;

    void Awake() {
        damageable = GetComponent<Damageable>();
        source = SoundUtils.AddAudioSource(gameObject, true);
        loopFader = SoundUtils.AddLoopFader(gameObject, ambientLoopClip, true, 1, 4);
        loopFader.maxVolume = 0.5f;
    }

    void Start() {
        //Hide all the spikes until they're releaseed
        for (int i = 0; i < rootSpikes.Length; i++) {
            // DontRequireReceiver avoids an error when a spike or its children have no TurnOff
            // handler.
            rootSpikes[i].gameObject.BroadcastMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnEnable() {
        loopFader.play = true;
    }

    // Update is called once per frame
    void Update() {

        if(!died && damageable.hitPoints > 0) {
            UpdateAlive();
        }
        else {
            if (!died) {
                StartCoroutine(Die());
            }
        }
 
    }

    void UpdateAlive() {
        target = vision.GetClosestActiveTarget();

        if (target == null) {
            return;
        }

        // A target this close makes the boil burst instead of attacking.
        if (target.distance < 7) {
            StartCoroutine(Die());
        }
        else {
            AttackTarget();
        }

    }

    IEnumerator Die() {

        died = true;

        deathEffects.SetActive(true);
        loopFader.play = false;
        source.PlayOneShot(dieClip, 1);

        // The null checks skip spikes that have already been destroyed.
        for (int i = 0; i < rootSpikes.Length; i++) {
			if (rootSpikes [i] != null && rootSpikes [i].gameObject != null) {
				Destroy (rootSpikes [i].gameObject);
			} 
        }

        yield return new WaitForSeconds(6f);

        GameObject.Destroy(this.gameObject);

    }

    private void AttackTarget() {

        timeSinceAttack += Time.deltaTime;
        // The timer keeps growing while no spike qualifies, so once one does it fires without
        // waiting another second.
        if(timeSinceAttack < timePerAttack) {
            return;
        }

        // Example: a spike 30 units away whose forward is 40 degrees off the direction to the
        // target fires; at 36 units or 50 degrees it is skipped. A spike that has fired is skipped
        // from then on.
        for(int i=0;i<rootSpikes.Length;i++) {

            if (rootSpikes[i].fired) {
                continue;
            }

            Vector3 dir = target.target.targetTransform.position - rootSpikes[i].transform.position;
            float dist = dir.magnitude;

            if (dist > ATTACK_DIST) {
                continue;
            }

            dir.Normalize();

            if (Vector3.Angle(rootSpikes[i].transform.forward, dir) > ATTACK_ANGLE) {
                continue;
            }

            rootSpikes[i].Fire(target.target.targetTransform);
            timeSinceAttack = 0;
            break;
        }

    }


}
