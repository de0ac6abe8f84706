/*
 * Fades an AudioSource that loops without stopping, in and out. The Play flag drives linear
 * warm-up and cool-down timers that set a target volume, and each frame the real volume eases
 * toward that target.
 */
using UnityEngine;

public class AudioLoopFader : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // A negative maxVolume means the source's starting volume is used as the ceiling.
        if (maxVolume < 0)
        {
            maxVolume = loopingSource.volume;
        }
        loopingSource.volume = 0.0f;
        targetVolume = 0.0f;

        // Starting fully cooled keeps the target at zero while play is false.
        timeSinceOff = coolDownTime;

        loopingSource.Play();
    }

    public bool Play
    {
        get
        {
            return play;
        }
        set
        {
            play = value;
        }
    }

    void Update()
    {
        if (play)
        {
            timeSinceOn += Time.deltaTime;
            timeSinceOn = Mathf.Min(timeSinceOn, warmUpTime);
            timeSinceOff = 0.0f;
            // The ramp is linear: with warmUpTime 2 and maxVolume 0.8, the target is 0.4 after 1
            // s.
            targetVolume = (timeSinceOn / warmUpTime) * maxVolume;
        }
        else
        {
            timeSinceOff += Time.deltaTime;
            timeSinceOff = Mathf.Min(timeSinceOff, coolDownTime);
            timeSinceOn = 0.0f;
            targetVolume = maxVolume - (timeSinceOff / coolDownTime) * maxVolume;
        }

        // Easing by deltaTime*10 smooths the jump in target when play flips partway through a
        // ramp.
        loopingSource.volume = Mathf.Lerp(loopingSource.volume, targetVolume, Time.deltaTime * 10.0f);
    }


    public float warmUpTime;
    public float coolDownTime;
    public float maxVolume = -1;
    public bool play;
    public AudioSource loopingSource;
    float targetVolume;
    float timeSinceOn;
    float timeSinceOff;
}
