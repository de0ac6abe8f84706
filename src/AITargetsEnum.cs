using UnityEngine;

/// <summary>
/// Which groups an AI may pick as aggro targets.
/// </summary>
public enum AITargetsEnum
{
    PLAYER,
    ENEMY,
    ALL,
    // After ALL, so saved values keep their numbers.
    VEHICLE
}
