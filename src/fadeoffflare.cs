/*
 * Shrinks a ProFlare's global scale by speed units per second once turned off. Reset or turn-on
 * restores the scale and enabled state recorded in Awake.
 */
using UnityEngine;

public class FadeOffFlare : MonoBehaviour
{
    void Awake()
    {
        flare = GetComponent<ProFlare>();
        origScale = flare.GlobalScale;
        origEnabled = flare.enabled;

        // This must come after the originals are captured, because it writes them back.
        ResetPoolState();
    }

    void Update()
    {
        if (!on)
        {
            flare.GlobalScale -= Time.deltaTime * speed;
        }
    }

    public void ResetPoolState()
    {
        flare.GlobalScale = origScale;
        flare.enabled = origEnabled;
        on = true;
    }

    void TurnOn()
    {
        flare.GlobalScale = origScale;
        flare.enabled = origEnabled;
        on = true;
    }

    void TurnOff()
    {
        on = false;
    }

    public float speed = 100.0f;

    private ProFlare flare;
    private float origScale;
    private bool origEnabled;
    private bool on;
}
