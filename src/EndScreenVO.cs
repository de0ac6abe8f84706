/*
 * Plays the voice-over clip from the start each time the object is enabled, and stops it when
 * disabled.
 */
using UnityEngine;

public class EndScreenVO : MonoBehaviour
{

    public AudioSource soundSource;
    public AudioClip voClip;

    public void OnEnable()
    {
        soundSource.Stop();
        soundSource.clip = voClip;
        soundSource.Play();

    }

    public void OnDisable()
    {
        soundSource.Stop();
    }


}
