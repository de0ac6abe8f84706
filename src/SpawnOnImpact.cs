using UnityEngine;

public class SpawnOnImpact : MonoBehaviour 
{
    public PooledType objToSpawn;
	
	// Called when a projectile launcher fires an impact event
	public void OnImpact()
	{
		// Spawns at this object's position and activates the result. Nothing spawns if the type
		// has no pool.
		ObjectPool.instance.GetObjectFromPool(objToSpawn, transform.position, true);
	}
}
