/*
 * Lists the weapon effect kinds and declares the beam and projectile interfaces that effects
 * implement to be toggled, aimed and fired.
 */
using UnityEngine;

public enum F3DFXType
{
    Vulcan,
    SoloGun,
    Sniper,
    ShotGun,
    Seeker,
    RailGun,
    PlasmaGun,
    PlasmaBeam,
    PlasmaBeamHeavy,
    LightningGun,
    FlameRed,
    LaserImpulse,
}

interface IBeam
{
    void TurnOn();
    void TurnOff();
    void SetDirection(Vector3 start, Vector3 end, Vector3 dir, Vector3 normal);
    bool IsOn();
}

interface IProjectile
{
    void Fire(Vector3 origin, Vector3 target, Transform targetObj, Vector3 spread, bool autoTrajectory);
}
