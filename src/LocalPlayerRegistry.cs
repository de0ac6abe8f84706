/*
 * Holds the current instance for global access; Awake sets it, and FPSPlayer.Start fills in player
 * and inventory.
 */
using UnityEngine;

public class LocalPlayerRegistry : MonoBehaviour {
    public static LocalPlayerRegistry instance;
    public FPSPlayer player;
    public PlayerInventory inventory;
    void Awake()
    {
        instance = this;
    }
}
