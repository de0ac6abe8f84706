using UnityEngine;
using XInputDotNetPure;

/// <summary>
/// Footstep and landing clips with their volumes; the constructor takes footsteps, landing, step
/// volume, then landing volume.
/// </summary>
internal struct FootstepClipSet {
    public AudioClip[] footsteps;
    public float stepVol;
    public AudioClip landing;
    public float landVol;

    public FootstepClipSet(AudioClip[] c, AudioClip l, float v, float lv) 
    {
        footsteps = c;
        landing = l;
        stepVol = v;
        landVol = lv;
    }
}
