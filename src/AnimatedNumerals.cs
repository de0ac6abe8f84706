/*
 * Shows an integer on a TextMeshPro label that counts one unit at a time toward targetValue.
 * Update starts a ChangeNumeral coroutine whenever the step interval for the current direction has
 * passed. That coroutine moves currentAmount by one, plays a throttled up or down sound, and
 * swells then shrinks the font. Unscaled time keeps the counting going when Time.timeScale is
 * lowered.
 */
using UnityEngine;
using TMPro;

using System.Collections;

public class AnimatedNumerals : MonoBehaviour
{
    [Header("Numeric Value")]
    public int targetValue;
    int currentAmount;

    [Header("Sound to Play When Changing")]
    public AudioClip clipUp, clipDown;
    AudioSource source;
    int stepsUp;
    int stepsDown;

    public float volumeUp = .5f;
    public float volumeDown = .5f;
    public int playSoundEveryNUp = 1;
    public int playSoundEveryNDown = 1;

    public bool hideWhenNotAnimating;
    [Header("Text Animation")]
    public float speedUpPerSec = 2.0f;
    public float speedDownPerSec = 10.0f;
    public float sizeAnimationFactor = 1.4f;
    float originalSize;
    float maxSize;
    TextMeshProUGUI text;
    float timePerChangeUp;
    float timePerChangeDown;
    float timeSinceNumberUpdated;

    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();

        currentAmount = targetValue;

        originalSize = text.fontSize;
        maxSize = originalSize * sizeAnimationFactor;
        // The rates are converted to seconds per step only here, so later edits to the speed
        // fields have no effect; speedUpPerSec 2 gives one step every 0.5 s.
        timePerChangeUp = 1.0f / speedUpPerSec;
        timePerChangeDown = 1.0f / speedDownPerSec;

        source = gameObject.AddComponent<AudioSource>();
        source.spatialBlend = 0;
        source.loop = false;
    }

    void Update()
    {
        if ((targetValue < currentAmount && timeSinceNumberUpdated >= timePerChangeDown)
    || (targetValue > currentAmount && timeSinceNumberUpdated >= timePerChangeUp))
        {
            StartCoroutine(ChangeNumeral());
            timeSinceNumberUpdated = 0;
        }

        text.text = currentAmount.ToString();
        timeSinceNumberUpdated += Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Jumps to the value with no counting; UpdateValue only moves the target and lets Update count
    /// toward it.
    /// </summary>
    public void SetValue(int value)
    {
        targetValue = value;
        currentAmount = value;
    }

    public void UpdateValue(int value)
    {
        targetValue = value;
    }

    public IEnumerator ChangeNumeral()
    {
        float timeSinceStart = 0;
        float half_time;

        if (currentAmount < targetValue)
        {
            currentAmount++;
            half_time = timePerChangeUp * 0.5f;
            // playSoundEveryNUp is a modulo divisor and must be nonzero; with 3, sounds play on
            // steps 0, 3 and 6.
            if (clipUp != null && source != null && stepsUp % playSoundEveryNUp == 0)
                source.PlayOneShot(clipUp, volumeUp);
            stepsUp++;
        }
        else
        {
            currentAmount--;
            half_time = timePerChangeDown * 0.5f;
            if (clipDown != null && source != null && stepsDown % playSoundEveryNDown == 0)
                source.PlayOneShot(clipDown, volumeDown);
            stepsDown++;
        }

        while (true)
        {
            // The size rises to maxSize over half_time, then falls back; with half_time 0.25, size
            // 36 and factor 1.4 it is 43.2 at 0.125 s. SmoothStep clamps its t, so past
            // 2*half_time the size rests at originalSize.
            if (timeSinceStart < half_time)
            {
                text.fontSize = Mathf.SmoothStep(originalSize, maxSize, timeSinceStart / half_time);
            }
            else
            {
                text.fontSize = Mathf.SmoothStep(maxSize, originalSize, (timeSinceStart - half_time) / (half_time));
            }

            timeSinceStart += Time.unscaledDeltaTime;

            // The loop ends once timePerChangeUp has elapsed, in either direction, and then forces
            // the original size.
            if (timeSinceStart < timePerChangeUp)
            {
                yield return null;
            }
            else
            {
                text.fontSize = originalSize;
                break;
            }
        }
    }
}
