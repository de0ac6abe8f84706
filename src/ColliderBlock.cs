/*
 * Wraps one BoxCollider added to a given GameObject: the constructor sizes it and leaves it
 * disabled, and Activate moves its center, enables it and sets life to 255.
 */
using UnityEngine;

public class ColliderBlock {
    public BoxCollider collider;
    public byte life;

    public VoxelContainer voxels;
    public int voxelIndex;

    public ColliderBlock(Vector3 size, GameObject game_obj)
    {
        collider = game_obj.AddComponent<BoxCollider>();
        collider.size = size;

        DeActivate();
    }

    public void Activate(Vector3 position)
    {
        collider.center = position;
        collider.enabled = true;
        life = 255;
    }

    public void DeActivate()
    {
        collider.enabled = false;
    }
}
