/*
 * Bundles footstep clips and a landing clip with their volumes; the constructor takes the clips
 * first, then the volumes.
 */
using UnityEngine;
using XInputDotNetPure;

internal struct FootstepClipSet {
    public AudioClip[] footsteps;
    public float stepVol;
    public AudioClip landing;
    public float landVol;

    public FootstepClipSet(AudioClip[] footsteps, AudioClip landing, float stepVolume, float landVolume) 
    {
        this.footsteps = footsteps;
        this.landing = landing;
        stepVol = stepVolume;
        landVol = landVolume;
    }
}
