/*
 * Drives a spinning wall of rows that comes down over the shield, with a looping sound. Start
 * builds numRows rows from a prefab, hides the wall and prepares a loop fader.
 * StartFromTopOfShield runs a coroutine that spreads the rows across the top of the shield, then
 * lowers and spins the wall toward y = 0 over 30 seconds. The coroutine keeps the sound source at
 * the listener's position, at the wall's height. StopAttack clears the attacking flag, which ends
 * the coroutine on its next frame and hides the wall again.
 */
using System;
using UnityEngine;
using System.Collections;

public class DoomWall : MonoBehaviour {


    [Header("Audio")]
    public AudioClip wallLoop;
    public GameObject loopSourceObj;

    private float wallLoopVol = 5.5f;
    private AudioLoopFader loopFader;
    public bool debugStart = false; //Are we testing this without Shield to target?
    private AudioListener listener;


    public Transform wallTransform;
    public GameObject rowPrefab;

    public int numRows = 6;
    private Transform[] rows;
    public float rowWidth = 6f;
    private Vector3 offset;

    Boolean attacking = false;


    // Use this for initialization
    void Start () {
        rows = new Transform[numRows];
        for (var i = 0; i < numRows; i++) {
            var newRow = Instantiate(rowPrefab);
            rows[i] = newRow.transform;
            newRow.transform.parent = wallTransform;
            newRow.SetActive(true);
        }

        wallTransform.gameObject.SetActive(false);
        loopFader = SoundUtils.AddLoopFader(loopSourceObj, wallLoop, true, 2f, 2f);
        loopFader.maxVolume = wallLoopVol; 
        loopFader.loopingSource.maxDistance = 55f;
        listener = FindObjectOfType<AudioListener>();
    }

    public void StartFromTopOfShield() {
        // The attacking flag blocks a second coroutine while one is already running.
        if (!attacking) StartCoroutine(AttackFromTop());
    }

    public void StopAttack() {
        attacking = false;
    } 


    private IEnumerator AttackFromTop() {
        attacking = true;
        wallTransform.gameObject.SetActive(true);
        loopFader.play = true;
        var shieldBounds = ShieldManager.instance.shieldBounds;

        var shieldCenter = shieldBounds.center;
        shieldCenter.y = shieldBounds.max.y;
        // This object's position is set once here, and the descent reads its height as the
        // starting point.
        transform.position = shieldCenter;

        var centerOffset = shieldBounds.size.x * -0.5f;

        //center rows correctly
        for (var i = 0; i < rows.Length; i++) {
            // Rows are spaced evenly from minus half to plus half the width. With 6 rows and width
            // 10, x is -5, -3, -1, 1, 3, 5. This needs at least two rows.
            var percent = (float)i / (rows.Length - 1);
            var x = centerOffset + percent * shieldBounds.size.x;
            var rowPos = new Vector3(x, 0, 0);
            rows[i].localPosition = rowPos;
            // Rows are made 1.3 times the shield's depth.
            rows[i].localScale = new Vector3(rowWidth, rowWidth, shieldBounds.size.z * 1.3f);
        }

        offset = Vector3.zero;
        //this is how fast that Wall spins. Larger degree (not going above 360) = faster spin.
        var spinningSpeed = 10f;
        //Animation values
        var timeOn = 0f;
        float timeToAnimate = 30; //How long does it take for the doom wall to come down? (in seconds)
        while (true) {
            timeOn += Time.deltaTime;
            offset = transform.position;
            // Moves linearly from the shield top to 0, so after 15 of 30 seconds the wall is
            // halfway down.
            offset.y = Mathf.Lerp(transform.position.y, 0, timeOn / timeToAnimate);
            wallTransform.position = offset;
            wallTransform.Rotate(0f, (Time.smoothDeltaTime * spinningSpeed), 0f);
            //Adjust Audio
            var listenerPosition = listener.transform.position;
            listenerPosition.y = wallTransform.position.y; //Listen at its same height
            loopSourceObj.transform.position = listenerPosition; //Keep the loop source at the listener position

            // The loop ends when 30 seconds have passed or StopAttack has cleared the flag, after
            // the final position for this frame is applied.
            if (timeOn < timeToAnimate && attacking) {
                yield return null;
            }
            else {
                break;
            }
        }

        wallTransform.gameObject.SetActive(false);
        loopFader.play = false;
        attacking = false;
        yield break;
    }

	
}
