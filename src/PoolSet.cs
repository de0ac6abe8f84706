/*
 * Holds one pool's settings: the pooled type, a prefab loaded from Resources by name, the target
 * count, and a queue for the pooled instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class PoolSet
{
    public PoolSet( PooledType inType, string resourceName, int inAmount )
    {
        type = inType;
        name = resourceName;
        prefab = Resources.Load<GameObject>(resourceName);
        amount = inAmount;
        // The capacity only preallocates space, so the queue starts out empty.
        objects = new Queue<GameObject>(amount);
    }

    public PooledType type;
    public GameObject prefab;
    public string name;
    public int amount;
    public Queue<GameObject> objects;
}
