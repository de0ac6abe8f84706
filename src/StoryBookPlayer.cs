/*
 * Plays a slideshow. Awake hides every slide, Start shows the first slide and fades a black
 * overlay out, and Next and Prev move one slide at a time with a click sound. Stepping past the
 * last slide, or calling Skip, loads the "startup" scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class StoryBookPlayer : MonoBehaviour
{
    public Image blackScreen;
    public GameObject[] slides;
    int currentSlide;
    public AudioClip nextClip;
    private AudioSource source;

    private void Awake()
    {
        source = SoundUtils.AddAudioSource(gameObject, false);
        for (int i = 0; i < slides.Length; i++)
        {
            slides[i].SetActive(false);
        }
    }

    // Use this for initialization
    void Start()
    {
        currentSlide = 0;
        slides[currentSlide].SetActive(true);

        StartCoroutine(FadeOffBlackScreen());
    }

    IEnumerator FadeOffBlackScreen()
    {
        Color fade = Color.black;
        blackScreen.color = fade;

        yield return new WaitForSeconds(1);
        while (true)
        {

            // Alpha falls by 0.15 per second, so after the 1-second wait the overlay takes about
            // 6.7 seconds to clear. Because the rgb of fade is black, multiplying by white changes
            // only its alpha.
            fade.a -= Time.deltaTime * 0.15f;
            blackScreen.color = Color.white * fade;
            if (fade.a > 0)
            {
                yield return null;
            } else
            {
                break;
            }
        }
    }

    public void Next() {
        currentSlide++;
        // When a step passes the last slide, the "startup" scene loads instead, and no sound plays
        // for that step.
        if (currentSlide >= slides.Length) {
            Application.LoadLevel("startup");
            return;
        }

        source.PlayOneShot(nextClip, 1.0f);

        SwitchSlides();
    }

    public void Prev() {
        // Prev stops at the first slide but still plays the click and redraws.
        currentSlide--;
        if (currentSlide < 0) {
            currentSlide = 0;
        }

        source.PlayOneShot(nextClip, 1.0f);

        SwitchSlides();
    }

    public void Skip() {
        Application.LoadLevel("startup");
    }

    /// <summary>
    /// Every slide is hidden before the current one is shown, so exactly one slide is visible
    /// afterwards.
    /// </summary>
    void SwitchSlides() {
        for (int i = 0; i < slides.Length; i++)
        {
            slides[i].SetActive(false);
        }
        slides[currentSlide].SetActive(true);
    }

}
