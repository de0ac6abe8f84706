// Stands in for the FORGE3D effects asset's F3DFXController, the weapon-effects controller that
// TurretAI and ShipGun start and stop. It keeps whether it is firing and draws nothing.
using UnityEngine;

public class F3DFXController : MonoBehaviour
{
    public bool firing { get; private set; }

    public void Fire() { firing = true; }
    public void Stop() { firing = false; }
}
