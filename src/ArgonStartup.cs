/*
 * Runs the startup screen sequence, with each stage starting the next by name when it finishes.
 * With the splash enabled, the black canvas fades out over 0.5 s to show the splash, then fades
 * back in over 1.5 s. The splash is then hidden, the tabbed menu is enabled, and black fades out
 * over 5 s to reveal the menu. The whole sequence takes about 8.8 s including the waits.
 * skipSplashScreen jumps straight to the last fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArgonStartup : MonoBehaviour {

    public bool skipSplashScreen;
    public GameObject splashScreen;
    public ArgonTabbedPanels tabManager;
    public CanvasGroup black;
    public GameObject titleBackground;

    void Start() {
        if (skipSplashScreen) {
            black.gameObject.SetActive(true);
            splashScreen.SetActive(false);
            tabManager.enabled = true;
            StartCoroutine("FadeToMenu");
        }
        else {
            splashScreen.SetActive(true);
            tabManager.enabled = false;
            black.gameObject.SetActive(true);
            StartCoroutine("FadeFromBlack");
        }

        // Same cursor rule as ArgonMain.CursorOn: unlocked in the editor, confined to the window
        // in a build.
        Cursor.lockState = Application.isEditor ? 
            CursorLockMode.None : CursorLockMode.Confined;
        Cursor.visible = true;

        // Hidden at start and then driven by PanelSwitchedCallback as tabs change.
        titleBackground.SetActive(false);

    }

    public void ExitApplication() {
        Application.Quit();
    }

    public void PanelSwitchedCallback() {
        // The title background shows on every tab except the first.
        titleBackground.SetActive(tabManager.currentMenu != 0);
    }

    private IEnumerator FadeFromBlack() {
        yield return new WaitForSeconds(0.5f);
        float blendTime = 0.5f;
        float timer = 0f;

        while (true) {
            timer += Time.deltaTime;
            // Scaled time is used. Lerp clamps t, so alpha reaches exactly 0 after blendTime
            // seconds and the loop ends.
            float t = timer / blendTime;
            float alpha = Mathf.Lerp(
                1f, 0f,
                t
            );

            black.alpha = alpha;
            

            if (alpha <= 0f) {
                yield return new WaitForSeconds(0.5f);
                StartCoroutine("FadeToBlack");
                yield break;
            }
            yield return null;
        }
    }
    private IEnumerator FadeToBlack() {
        float blendTime = 1.5f;
        float timer = 0f;

        while (true) {
            timer += Time.deltaTime;
            float t = timer / blendTime;
            float alpha = Mathf.Lerp(
                0f, 1f,
                t
            );

            black.alpha = alpha;

            if (alpha >= 1f) {
                yield return new WaitForSeconds(0.3f);
                // The splash is swapped for the menu while the screen is fully black, so the
                // change is not visible.
                splashScreen.SetActive(false);
                tabManager.enabled = true;
                StartCoroutine("FadeToMenu");
                yield break;
            }
            yield return null;
        }
    }

    private IEnumerator FadeToMenu() {
        yield return new WaitForSeconds(0.5f);
        // The final reveal of the menu takes 5 s, after a 0.5 s hold on black.
        float blendTime = 5f;
        float timer = 0f;

        while(true) {
            timer += Time.deltaTime;
            float t = timer / blendTime;
            float alpha = Mathf.Lerp(
                1f, 0f,
                t
            );

            black.alpha = alpha;

            if (alpha <= 0f) {
                yield break;
            }
            yield return null;
        }
    }
}
