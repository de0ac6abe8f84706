/*
 * Plays a burn-and-dissolve effect on an actor's mesh each time the component is enabled. Awake
 * stores the original material and loads the sizzle sound. OnEnable swaps in a fresh copy of the
 * burn material and starts DissolveActor, which raises two shader values over seven seconds.
 * ResetPoolState puts the stored material back so the actor can be reused.
 */
using UnityEngine;
using System.Collections;

public class ActorBurnDissolve : MonoBehaviour {
    private Material burnDissolveMaterial;

    [Header("Mesh To Burn/Dissolve OnEnable")]
    public SkinnedMeshRenderer actorRenderer;
    [Header("Optional non-skinned renderer (if actor==null)")]
    public MeshRenderer otherRenderer;
    private Material origMaterial;
    private AudioSource source;

    private AudioClip sizzle;

    void Awake()
    {
        if (otherRenderer != null)
            origMaterial = otherRenderer.material;
        // When both renderers are set, the skinned renderer's material is the one stored, and
        // ResetPoolState gives that material to both renderers.
        if (actorRenderer != null)
            origMaterial = actorRenderer.material;
        source = SoundUtils.AddAudioSource(gameObject, true);
        sizzle = (AudioClip)Resources.Load("sounds/misc/death_sizzle", typeof(AudioClip));
    }

    void OnEnable()
    {
        Material burnMaterial = (Material)Resources.Load("materials/actor_burn_dissolve", typeof(Material));
        // A new instance on each enable means the values DissolveActor sets change only this
        // actor, not the shared resource material.
        burnDissolveMaterial = new Material(burnMaterial);
        if (otherRenderer != null)
            otherRenderer.material = burnDissolveMaterial;
        if (actorRenderer != null)
            actorRenderer.material = burnDissolveMaterial;
        StartCoroutine(DissolveActor());
    }

    IEnumerator DissolveActor()
    {
        source.PlayOneShot(sizzle);

        float maxSliceAmount = 0.6f;
        float maxBurnSize = 0.3f;

        const float timeToDissolve = 7f;
        var invTotalTime = 1 / timeToDissolve;
        float dissolveTime = 0;
        while (true)
        {
            dissolveTime += Time.deltaTime;
            // percent goes from 0 to about 1 over seven seconds. At 3.5 s it is 0.5, which gives
            // _SliceAmount 0.3 and _BurnSize 0.15. The last frame can go slightly past 1, because
            // the time check comes after the values are set.
            float percent = dissolveTime * invTotalTime;
            burnDissolveMaterial.SetFloat("_SliceAmount", percent * maxSliceAmount);
            burnDissolveMaterial.SetFloat("_BurnSize", percent * maxBurnSize);
            if (dissolveTime >= timeToDissolve)
            {
                break;
            }
            yield return null;
        }
    }

    public void ResetPoolState()
    {
        if (otherRenderer != null)
            otherRenderer.material = origMaterial;
        if (actorRenderer != null)
            actorRenderer.material = origMaterial;
    }
}
