/*
 * Stops or starts a ParticleSystem's emission on TurnOff and TurnOn. The emission state captured
 * in Awake is restored whenever the object is enabled or reset.
 */
using UnityEngine;

public class FadeOffParticles : MonoBehaviour
{
    void Awake()
    {
        particles = GetComponent<ParticleSystem>();
        origEmission = particles.enableEmission;
    }

    void OnEnable()
    {
        particles.enableEmission = origEmission;
    }

    public void ResetPoolState()
    {
        particles.enableEmission = origEmission;
    }

    public void TurnOff()
    {
        particles.enableEmission = false;
    }

    public void TurnOn()
    {
        // Fetching the component here lets TurnOn work even when it is called before Awake.
        if (particles == null)
        {
            particles = GetComponent<ParticleSystem>();
        }

        particles.enableEmission = true;
    }

    private ParticleSystem particles;

    bool origEmission;

}
