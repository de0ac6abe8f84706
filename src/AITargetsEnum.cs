using UnityEngine;

/// <summary>
/// Which groups an AI may pick as aggro targets.
/// </summary>
public enum AITargetsEnum
{
    PLAYER,
    ENEMY,
    ALL,
    // Appended for TurretAI, which named it AITargetType.Vehicle; after ALL so saved values keep their numbers.
    VEHICLE
}
