using UnityEngine;

/// <summary>
/// Drives one shield's material every frame from its own cached values; with customInput set it
/// copies them from the scene's ShaderManager instead.
/// </summary>
public class ShaderController : MonoBehaviour
{
	public bool activateShield;
	private bool decayTimer;
	public bool customInput = false;
	private bool inverse = false;

	private float _defaultRimPower;
	private float _defaultInnerOuterRim;
	private float _defaultRimWidth;
	private float _defaultBumpScale;
	private float _defaultRefractionPower;
	private float _defaultRefractionHardness;
	private float _defaultRefractionReflect;
	private float _defaultRotateSpeed;
	private float _defaultSliceAmount;
	private Color _defaultColor;
	private Color _defaultRimColor;
	
	/// <summary>
	/// Seconds the shield stays active after activateShield is set; refilled from baseDegenTimer
	/// when it runs out.
	/// </summary>
	private float degenTimer = 5;
	private float baseDegenTimer = 5;

	public ShaderManager shaderManager;

	void Start()
	{
		DefaultValues();
	}

	void Update()
	{
		// Values are pushed before they are updated below, so the material always shows the
		// previous frame's numbers.
		GetComponent<Renderer>().material.SetFloat("_RimPower", _defaultRimPower);
		GetComponent<Renderer>().material.SetFloat("_InnerOuterRim", _defaultInnerOuterRim);
		GetComponent<Renderer>().material.SetFloat("_RimWidth", _defaultRimWidth);
		GetComponent<Renderer>().material.SetFloat("_BumpScale", _defaultBumpScale);
		GetComponent<Renderer>().material.SetFloat("_RefractionPower", _defaultRefractionPower);
		GetComponent<Renderer>().material.SetFloat("_RefractionHardness", _defaultRefractionHardness);
		GetComponent<Renderer>().material.SetFloat("_RefractionReflect", _defaultRefractionReflect);
		GetComponent<Renderer>().material.SetFloat("_RotateSpeed", _defaultRotateSpeed);
		GetComponent<Renderer>().material.SetFloat("_SliceAmount", _defaultSliceAmount);
		GetComponent<Renderer>().material.SetColor("_RimColor", _defaultRimColor);
		GetComponent<Renderer>().material.SetColor("_Color", _defaultColor);

		if (customInput == false)
		{
			if (inverse == false)
			{
				// Slice climbs at 0.7 per second; the check runs before the add, so it can
				// overshoot 1 by one frame's step.
				if (_defaultSliceAmount <= 1f)
				{
					_defaultSliceAmount += 0.7f * Time.deltaTime;
				}
			}
			else if (_defaultSliceAmount >= 0)
			{
				_defaultSliceAmount -= 0.7f * Time.deltaTime;
			}
		}
		else
		{
			// Looked up every frame; throws if no ShaderManager exists in the scene.
			shaderManager = FindObjectOfType(typeof(ShaderManager)) as ShaderManager;
			_defaultRimPower = shaderManager.rimPowerSlider;
			_defaultInnerOuterRim = shaderManager.innerOuterSlider;
			_defaultRimWidth = shaderManager.rimWidthSlider;
			_defaultBumpScale = shaderManager.bumpSlider;
			_defaultRefractionPower = shaderManager.refracPowSlider;
			_defaultRefractionHardness = shaderManager.refractionHardnessSlider;
			_defaultRefractionReflect = shaderManager.refractionReflectSlider;
			_defaultRotateSpeed = shaderManager.rotateSlider;
			_defaultSliceAmount = shaderManager.sliceSlider;
			_defaultRimColor = shaderManager.rimColorSlider;
			_defaultColor = shaderManager.colorSlider;
		}

		// E restores the built-in look, but with customInput on the next frame copies the slider
		// values over it again.
		if (Input.GetKeyDown(KeyCode.E))
		{
			DefaultValues();
		}

		if (activateShield == true)
		{
			GetComponent<Collider>().enabled = true;
			// Reversing the slice fades the shield in; turning it off flips it back so it
			// dissolves out.
			inverse = true;
			decayTimer = true;
		}

		if (activateShield == false)
		{
			GetComponent<Collider>().enabled = false;
			inverse = false;
		}

		// Once started, the countdown keeps running even if activateShield is cleared early, so a
		// later activation inherits the remaining time.
		if (decayTimer == true)
		{
			degenTimer -= 1 * Time.deltaTime;
			if (degenTimer <= 0)
			{
				activateShield = false;
				// Resetting here means each fresh activation gets the full 5 seconds.
				degenTimer = baseDegenTimer;
				decayTimer = false;
			}
		}
	}

	void DefaultValues()
	{
		_defaultRimPower = 2f;
		_defaultInnerOuterRim = 1f;
		_defaultRimWidth = 0.7f;
		_defaultBumpScale = 3;
		_defaultRefractionPower = 0.4f;
		_defaultRefractionHardness = 0.3f;
		_defaultRefractionReflect = 0.2f;
		_defaultRotateSpeed = 1.5f;
		_defaultSliceAmount = 1f;
		_defaultColor = new Color(0, 0.35f, 1, 0.6f);
		_defaultRimColor = new Color(0, 0.5f, 1, 1);
	}
}
