using UnityEngine;

/// <summary>
/// First-person look on the FPS camera. The mouse (or the right stick, when a gamepad was used
/// last) turns the yaw (inputX) and the pitch (inputY, degrees, + up), scaled by the look
/// sensitivity setting and by sensitivityModifier (PlayerZoom halves it), with the invert and
/// smooth look settings. Recoil set by others is fed into the look over time at smoothSpeed.
/// </summary>
public class SmoothMouseLook : MonoBehaviour
{
	[Header("Degrees per unit of mouse or stick input, at sensitivity 0 and 100")]
	public float minSensitivity = 1f;
	public float maxSensitivity = 10f;
	public float maxPitch = 85f;

	[Header("Share of the remaining recoil and smoothing taken each 60th of a second")]
	[Range(0, 1)]
	public float smoothSpeed = 0.35f;

	[HideInInspector]
	public float sensitivityModifier = 1f;
	[HideInInspector]
	public float recoilX;
	[HideInInspector]
	public float recoilY;
	[HideInInspector]
	public float inputX;
	[HideInInspector]
	public float inputY;

	float shownX;
	float shownY;
	InputControl input;
	ArgonMain main;

	void Start()
	{
		input = InputControl.instance;
		main = ArgonMain.instance;
		inputX = shownX = transform.localEulerAngles.y;
		inputY = shownY = -Mathf.DeltaAngle(0f, transform.localEulerAngles.x);
	}

	void Update()
	{
		ArgonSettings settings = ArgonSettings.instance;
		bool lookLocked = main != null && (main.forceStationary || main.selectingSpell);
		if (!lookLocked) {
			bool gamepad = input.lastActiveController == ActiveController.CONTROLLER;
			float dx = gamepad ? input.lookX : input.mouseX;
			float dy = gamepad ? input.lookY : input.mouseY;
			float sensitivity = Mathf.Lerp(minSensitivity, maxSensitivity, settings.GetLookSensitivity() * 0.01f) * sensitivityModifier;
			if (settings.GetInvertLookSetting())
				dy = -dy;
			inputX += dx * sensitivity;
			inputY += dy * sensitivity;
		}

		// recoil eases into the look; a small smoothSpeed makes it a slow swing
		float share = 1f - Mathf.Pow(1f - Mathf.Clamp01(smoothSpeed), Time.deltaTime * 60f);
		float stepX = recoilX * share;
		float stepY = recoilY * share;
		recoilX -= stepX;
		recoilY -= stepY;
		inputX = Mathf.Repeat(inputX + stepX, 360f);
		inputY = Mathf.Clamp(inputY + stepY, -maxPitch, maxPitch);

		if (settings.GetSmoothLookSetting()) {
			shownX = Mathf.LerpAngle(shownX, inputX, share);
			shownY = Mathf.Lerp(shownY, inputY, share);
		} else {
			shownX = inputX;
			shownY = inputY;
		}
		transform.localRotation = Quaternion.Euler(-shownY, shownX, 0f);
	}

	/// <summary>
	/// Turns the view to look along dir at once, dropping any recoil still to come.
	/// </summary>
	public void ForceFaceDirection(Vector3 dir)
	{
		dir.Normalize();
		recoilX = recoilY = 0f;
		inputX = shownX = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
		inputY = shownY = Mathf.Clamp(Mathf.Asin(dir.y) * Mathf.Rad2Deg, -maxPitch, maxPitch);
		transform.localRotation = Quaternion.Euler(-shownY, shownX, 0f);
	}
}
