using UnityEngine;

/// <summary>
/// Holds the slider values that every ShaderController in customInput mode copies each frame, and
/// draws the IMGUI panel to edit them.
/// </summary>
public class ShaderManager : MonoBehaviour
{
	public ShaderController shaderController;
	public float rimPowerSlider;
	public float innerOuterSlider;
	public float rimWidthSlider;
	public float bumpSlider;
	public float refracPowSlider;
	public float refractionHardnessSlider;
	public float refractionReflectSlider;
	public float rotateSlider;
	public float sliceSlider;
	public Color colorSlider;
	public Color rimColorSlider;

	/// <summary>
	/// These start values differ from ShaderController's defaults, so enabling custom input visibly
	/// changes the shield at once.
	/// </summary>
	void Start()
	{
		rimPowerSlider = 1.5f;
		innerOuterSlider = 1;
		rimWidthSlider = 0.7f;
		bumpSlider = 2.5f;
		refracPowSlider = 1;
		refractionHardnessSlider = 0.48f;
		refractionReflectSlider = 0.3f;
		rotateSlider = 0.4f;
		sliceSlider = 0;
		colorSlider = new Color(0, 0.74f, 1, 1);
		rimColorSlider = new Color(1, 0.55f, 0, 1);
	}

	void OnGUI()
	{
		// Only the first ShaderController found decides whether the panel shows; throws if none
		// exists.
		shaderController = FindObjectOfType(typeof(ShaderController)) as ShaderController;
		GUI.Label(new Rect(10, 40, 1000, 20), "Press Q to enable sliders - (NOTE: Each slider affects every forcefield at the same time");
		// Nothing shown here sets customInput, so the panel stays hidden until it is set elsewhere
		// or in the Inspector.
		if (shaderController.customInput == true)
		{
			rimPowerSlider = GUI.HorizontalSlider(new Rect(25, 125, 150, 30), rimPowerSlider, 0.0F, 2f);
			GUI.Label(new Rect(200, 120, 1000, 20), "Rim Power");
			GUI.Label(new Rect(400, 120, 1000, 20), "" + rimPowerSlider);

			innerOuterSlider = GUI.HorizontalSlider(new Rect(25, 155, 150, 30), innerOuterSlider, 0.0F, 1f);
			GUI.Label(new Rect(200, 150, 1000, 20), "Inner / Outer Glow");
			GUI.Label(new Rect(400, 150, 1000, 20), "" + innerOuterSlider);

			// Capped just under 1, unlike the other 0 to 1 sliders.
			rimWidthSlider = GUI.HorizontalSlider(new Rect(25, 185, 150, 30), rimWidthSlider, 0.0F, 0.99f);
			GUI.Label(new Rect(200, 180, 1000, 20), "Rim Width");
			GUI.Label(new Rect(400, 180, 1000, 20), "" + rimWidthSlider);

			// The only slider whose minimum is above zero, 1 to 20.
			bumpSlider = GUI.HorizontalSlider(new Rect(25, 215, 150, 30), bumpSlider, 1f, 20f);
			GUI.Label(new Rect(200, 210, 1000, 20), "Bump Scale");
			GUI.Label(new Rect(400, 210, 1000, 20), "" + bumpSlider);

			refracPowSlider = GUI.HorizontalSlider(new Rect(25, 245, 150, 30), refracPowSlider, 0f, 2f);
			GUI.Label(new Rect(200, 240, 1000, 20), "Refraction Power");
			GUI.Label(new Rect(400, 240, 1000, 20), "" + refracPowSlider);

			refractionHardnessSlider = GUI.HorizontalSlider(new Rect(25, 275, 150, 30), refractionHardnessSlider, 0f, 1f);
			GUI.Label(new Rect(200, 270, 1000, 20), "Refraction Hardness");
			GUI.Label(new Rect(400, 270, 1000, 20), "" + refractionHardnessSlider);

			refractionReflectSlider = GUI.HorizontalSlider(new Rect(25, 305, 150, 30), refractionReflectSlider, 0f, 1f);
			GUI.Label(new Rect(200, 300, 1000, 20), "Refraction Reflection");
			GUI.Label(new Rect(400, 300, 1000, 20), "" + refractionReflectSlider);

			rotateSlider = GUI.HorizontalSlider(new Rect(25, 335, 150, 30), rotateSlider, 0.0F, 5f);
			GUI.Label(new Rect(200, 330, 1000, 20), "Texture Rotation Speed");
			GUI.Label(new Rect(400, 330, 1000, 20), "" + rotateSlider);

			// With custom input on, this value replaces the automatic fade, so the shield's
			// dissolve is held at whatever the slider shows.
			sliceSlider = GUI.HorizontalSlider(new Rect(25, 365, 150, 30), sliceSlider, 0f, 1f);
			GUI.Label(new Rect(200, 360, 1000, 20), "Slice");
			GUI.Label(new Rect(400, 360, 1000, 20), "" + sliceSlider);


			// Colour channels are edited one by one on the struct field; the rows are 20 pixels
			// apart with thinner 10 pixel hit areas.
			colorSlider.r = GUI.HorizontalSlider(new Rect(25, 405, 150, 10), colorSlider.r, 0f, 1f);
			GUI.Label(new Rect(200, 400, 1000, 20), "Red Color");
			GUI.Label(new Rect(400, 400, 1000, 20), "" + colorSlider.r);

			colorSlider.g = GUI.HorizontalSlider(new Rect(25, 425, 150, 10), colorSlider.g, 0f, 1f);
			GUI.Label(new Rect(200, 420, 1000, 20), "Green Color");
			GUI.Label(new Rect(400, 420, 1000, 20), "" + colorSlider.g);

			colorSlider.b = GUI.HorizontalSlider(new Rect(25, 445, 150, 10), colorSlider.b, 0f, 1f);
			GUI.Label(new Rect(200, 440, 1000, 20), "Blue Color");
			GUI.Label(new Rect(400, 440, 1000, 20), "" + colorSlider.b);

			colorSlider.a = GUI.HorizontalSlider(new Rect(25, 465, 150, 10), colorSlider.a, 0f, 1f);
			GUI.Label(new Rect(200, 460, 1000, 20), "Alpha");
			GUI.Label(new Rect(400, 460, 1000, 20), "" + colorSlider.a);


			// Rim colour has no alpha slider, so its alpha stays at the Start value of 1.
			rimColorSlider.r = GUI.HorizontalSlider(new Rect(25, 505, 150, 10), rimColorSlider.r, 0f, 1f);
			GUI.Label(new Rect(200, 500, 1000, 20), "Rim Red Color");
			GUI.Label(new Rect(400, 500, 1000, 20), "" + rimColorSlider.r);

			rimColorSlider.g = GUI.HorizontalSlider(new Rect(25, 525, 150, 10), rimColorSlider.g, 0f, 1f);
			GUI.Label(new Rect(200, 520, 1000, 20), "Rim Green Color");
			GUI.Label(new Rect(400, 520, 1000, 20), "" + rimColorSlider.g);

			rimColorSlider.b = GUI.HorizontalSlider(new Rect(25, 545, 150, 10), rimColorSlider.b, 0f, 1f);
			GUI.Label(new Rect(200, 540, 1000, 20), "Rim Blue Color");
			GUI.Label(new Rect(400, 540, 1000, 20), "" + rimColorSlider.b);
		}
	}
}
