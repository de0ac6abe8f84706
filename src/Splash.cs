/*
 * Fades a splash image in, waits at least minTime, then loads targetLevel when any key is pressed
 * or when fadeTime is reached. A fade-out starts 2.5 s before fadeTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {
    
    public Image mySplash;
    public float fadeTime = 10f;
    public float minTime = 2f;
    public string targetLevel = "startup";

    public IEnumerator Start() {

        StartCoroutine(FadeIn());
        yield return new WaitForSeconds(minTime);

        // curTime starts at minTime because the wait above has already used that much time. With
        // the defaults 2 and 10, the fade-out starts at 7.5 s and the load happens at 10 s.
        float curTime = minTime;
        bool fadingOut = false;

        while(curTime < fadeTime) {
            curTime += Time.deltaTime;

            if (Input.anyKeyDown) {
                Application.LoadLevel(targetLevel);
            }
            // fadingOut makes the fade-out coroutine start only once.
            if(fadeTime - curTime < 2.5f && !fadingOut) {
                fadingOut = true;
                StartCoroutine(FadeOut());
            }

            yield return null;
        }
        Application.LoadLevel(targetLevel);
    }

    public IEnumerator FadeIn() {
        float curFade = 0f;
        while(curFade < 1f) {
            // Dividing by 2 makes each fade take two seconds. The last step can carry alpha
            // slightly past 1, or below 0 in FadeOut.
            curFade += Time.deltaTime / 2f;
            mySplash.color = new Color(1, 1, 1, curFade);
            yield return null;
        }
    }

    public IEnumerator FadeOut() {
        float curFade = 1f;
        while (curFade > 0f) {
            curFade -= Time.deltaTime / 2f;
            mySplash.color = new Color(1, 1, 1, curFade);
            yield return null;
        }
    }
}
