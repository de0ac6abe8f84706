/*
 * After TurnOff, shortens a TrailRenderer's time by speed seconds per second. Reset or TurnOn
 * restores the recorded time and enabled state.
 */
using UnityEngine;

public class FadeOffTrailRenderer : MonoBehaviour
{
    void Awake()
    {
        trail = GetComponent<TrailRenderer>();
        origTime = trail.time;
        origEnabled = trail.enabled;
    }

    void Update()
    {
        if (!on)
        {
            // A lower trail time drops older segments: at speed 2, a 1 s trail becomes 0.5 s after
            // 0.25 s.
            trail.time -= Time.deltaTime * speed;
        }
    }

    private void ResetPoolState()
    {
        trail.time = origTime;
        trail.enabled = origEnabled;
        on = true;
    }

    private void TurnOn()
    {
        trail.time = origTime;
        trail.enabled = origEnabled;
        on = true;
    }

    private void TurnOff()
    {
        on = false;
    }

    public float speed = 2.0f;

    private TrailRenderer trail;
    private float origTime;
    private bool origEnabled;
    private bool on;
}
