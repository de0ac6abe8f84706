/*
 * Relays SpitAcid calls on this object to the assigned SilkenMotherAI.
 */
using UnityEngine;

public class SilkenMotherCallbacks : MonoBehaviour
{
    public SilkenMotherAI silkenMother;

    public void SpitAcid()
    {
        silkenMother.SpitAcid();
    }
}
