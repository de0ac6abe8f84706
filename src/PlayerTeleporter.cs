/*
 * Moves every FPSPlayer in the scene to one of two ship points, which are read from Ship.instance
 * in Start. Each player is then turned to face world +X, and enemies near where it lands are
 * despawned.
 */
using UnityEngine;

public class PlayerTeleporter : MonoBehaviour
{
	public static PlayerTeleporter instance;

	GameObject spawnPointOnShip;	
	GameObject hidingPointOnShip;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		spawnPointOnShip = Ship.instance.spawnPoint;
		hidingPointOnShip = Ship.instance.hidingPoint;
	}

	public void TeleportPlayerToShipRoof ()
	{
		TeleportPlayer(spawnPointOnShip.transform);
	}
	
	public void TeleportPlayerToShipHatch ()
	{
		TeleportPlayer(hidingPointOnShip.transform);
	}
	
	public void TeleportPlayer (Transform location)
	{
		// Searches the whole scene on every call, so all players are moved together to the same
		// spot.
		FPSPlayer[] fpsplayers = FindObjectsOfType (typeof(FPSPlayer)) as FPSPlayer[];
	
		foreach (FPSPlayer p in fpsplayers)
		{
			p.transform.position = location.position;
			p.mouseLook.ForceFaceDirection (new Vector3(1,0,0));
			EnemyManager.instance.DeSpawnAllEnemiesNearby (p.transform.position);
		}
	}
	
}
