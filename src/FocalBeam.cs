/*
 * Switches a beam effect on and off. TurnOn and TurnOff toggle the tip object, the beam generator
 * and the looping audio together, and the on flag makes repeated calls to either do nothing.
 */
using UnityEngine;

public class FocalBeam : MonoBehaviour, IBeam {

	[Header("Beam Gameplay Properties")]
	public AreaOfEffect aoe;
	public Transform wandOrigin;
	public Vector3 rayDirection;
	public LayerMask collisionMask;
	private float currentLength;

	[Header("Beam Length Properties")]
	public float maxLength = 45.0f;
	public float growSpeed = 40.0f;
	public float retractSpeed = 90.0f;

	[Header("Beam Bending Offset")]
	public float bendAmount = 6.0f;

	[Header("Tip-of-Beam Asset")]
	public GameObject impactObject;
	public Material impactMaterial;
	private float currentLightIntensity;

	[Header("Rendering ")]
	public float lightIntensity = 2.0f;
	public BeamGenerator beam;

	[Header("Alpha Adjustments")]
	public float beamAlphaOn = 1.0f;
	public float beamAlphaOff = 0.0f;
	public float impactAlphaOn = 1.0f;
	public float impactAlphaOff = 0.0f;

	[Header("Audio")]
	public LoopingStartStopAudio beamAudio;

	private TotalRayCastHit rayHit;
	private Vector3 hitPoint;
	private Vector3 midPoint;

	/// <summary>
	/// Holds the state that both toggles check and that IsOn reports.
	/// </summary>
	private bool on;

	void Start() {


	}

	void LateUpdate() {

	}


	/// <summary>
	/// Only the direction is kept; start, end and normal are not stored.
	/// </summary>
	public void SetDirection(Vector3 start, Vector3 end, Vector3 dir, Vector3 normal) {
		rayDirection = dir;
	}

	public void TurnOn() {
		if(on)
			return;
		on = true;
		impactObject.SetActive(true);
		beam.enabled = true;
		beamAudio.On();
	}

	public void TurnOff() {
		if(!on)
			return;
		on = false;
		impactObject.SetActive(false);
		beam.enabled = false;
		beamAudio.Off();
	}

	public bool IsOn() {
		return on;
	}
}
