using UnityEngine;

/// <summary>
/// On the main camera: each frame puts it where the chosen rig is (the player's FPS camera, the
/// ship's chase camera, the hiding or the level-done camera), so aiming and the field of view
/// follow the main camera whichever rig drives it.
/// </summary>
public class ToggleTargetCam : MonoBehaviour
{
	public enum TargetCameraEnum
	{
		FPS,
		SHIP,
		HIDING,
		LEVELDONE
	}

	public TargetCameraEnum target;

	[Header("Camera rigs")]
	public GameObject fpsCam;
	public Transform shipCam;
	public Transform hidingCam;
	public Transform levelDoneCam;

	void LateUpdate()
	{
		Transform rig = null;
		switch (target) {
		case TargetCameraEnum.FPS:
			rig = fpsCam != null ? fpsCam.transform : null;
			break;
		case TargetCameraEnum.SHIP:
			rig = shipCam;
			break;
		case TargetCameraEnum.HIDING:
			rig = hidingCam;
			break;
		case TargetCameraEnum.LEVELDONE:
			rig = levelDoneCam;
			break;
		}
		// before the player exists there is no FPS rig: the camera stays where it is
		if (rig == null)
			return;
		transform.position = rig.position;
		transform.rotation = rig.rotation;
	}
}
