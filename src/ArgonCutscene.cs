/*
 * Plays a movie texture on this object's RawImage together with the movie's audio, and fades the
 * image in from black over one second. Each confirm press pauses or resumes the movie, its audio
 * and an optional voice track together. The level named by levelToLoad loads when cancel is
 * pressed or when the time counted as playing reaches movieDuration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ArgonCutscene : MonoBehaviour {

    public MovieTexture movie;
    public AudioSource source;
    public AudioSource sourceVoice;

    public string levelToLoad = "level_select";
    public float movieDuration = 30f;
    private InputControl input;
    private float duration;
    private RawImage image;

    void Start() {
        input = InputControl.instance;

        // The public source field is replaced here by a new AudioSource that carries the movie's
        // own audio clip, so any source assigned in the inspector is not used for playback.
        source = gameObject.AddComponent<AudioSource>();
        source.clip = movie.audioClip;

        image = GetComponent<RawImage>();

        image.texture = movie;
        movie.Play();
        source.Play();

        if(sourceVoice != null) {
            sourceVoice.Play();
        }

        StartCoroutine(BlendInMovie());
    }

    void Update() {
        // duration only grows while the movie is playing (see the end of Update), so time spent
        // paused does not count toward movieDuration.
        if(input.cancelPress || duration >= movieDuration) {
            Application.LoadLevel(levelToLoad);
        }
        if (input.confirmPress && movie.isPlaying) {
            movie.Pause();
            source.Pause();
            if(sourceVoice != null) {
                sourceVoice.Pause();
            }
        }
        else if (input.confirmPress && !movie.isPlaying) {
            movie.Play();
            // UnPause resumes the audio from where Pause stopped it, keeping it in step with the
            // resumed movie.
            source.UnPause();
            if(sourceVoice != null) {
                sourceVoice.UnPause();
            }
        }

        if (movie.isPlaying) {
            duration += Time.deltaTime;
        }
    }

    private IEnumerator BlendInMovie() {
        float blendTime = 1f;
        float timeBlending = 0f;
        image.color = Color.black;

        while (true) {
            // The colour goes from black to white as timeBlending runs from 0 to blendTime; for
            // example, after 0.5 s the image is tinted mid grey.
            image.color = Color.Lerp(

                Color.black, Color.white,
                timeBlending / blendTime
            );
            timeBlending += Time.deltaTime;

            if (timeBlending >= blendTime) {
                yield break;
            }
            yield return null;
        }
    }
}
