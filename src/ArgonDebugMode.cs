using UnityEngine;

/// <summary>
/// Developer switches for a level, set on the scene's object. developing opens the ship's door at
/// once (and in the editor silences the music); godMode is passed on to the player's movement, so
/// the flying player and the wand (which reads this flag) agree.
/// </summary>
public class ArgonDebugMode : MonoBehaviour
{
	public static ArgonDebugMode instance;

	public bool developing;
	public bool godMode;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		FPSPlayer player = LocalPlayerRegistry.instance != null ? LocalPlayerRegistry.instance.player : null;
		if (player != null && player.fpsMovement.godMode != godMode)
			player.fpsMovement.SetGodMode(godMode);
	}
}
