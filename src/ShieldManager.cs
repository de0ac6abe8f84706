/*
 * Raises and lowers a box-shaped shield. SetShieldOn stores position and width, and Update starts
 * ToggleShield whenever the on flag differs from the applied shieldOn state. ToggleShield places
 * the shield, sets audio, clouds and five colliders, then animates the material's _VCutoff and the
 * frame until the target is reached. While the shield is up, the colliders follow whether the
 * listener is inside shieldBounds, and the loop sound swells near a wall. The two Clamp methods
 * test positions against scaled copies of the box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShieldManager : MonoBehaviour
{
	public static ShieldManager instance;
	public GameObject shieldMesh;
	public Transform  listener;
	private Material  mat;
	public bool on;
	public Vector3 position;

	public float shieldWidth   = 200f;
	public float shieldHeight  = 200f;
	private bool shieldOn;
	/// <summary>
	/// Keeps its default of zero, so raising animates _VCutoff down to 0 and lowering animates it
	/// up to offCutoff.
	/// </summary>
	private float onCuttoff;
	private float offCutoff    = 2.5f;
	private float onOffSpeed   = 0.6f;
	private float cutoff;
	private float targetCutoff;
	private Vector2 offset;

	[Header("Shield Frame")]
	public Transform frame;
	public float endTranslationV = 0f;
	public float startTranslationV = 1.5f;

	[Header("Audio")]
	public AudioClip startClip;
	public AudioClip loopClip;
	private AudioSource loop;
	private AudioSource source;

	[Header("Pulse Animation")]
	public float pulseSpeed = 0.5f;
	public float pulseMag = 0.2f;
	private float shieldThickness = 2f;
	/// <summary>
	/// Texture units of _SliceGuide per world unit of width, measured once so that resized shields
	/// keep the same pattern density.
	/// </summary>
	private float widthPerU = 1f;

	private BoxCollider roof;
	private BoxCollider posZ;
	private BoxCollider negZ;
	private BoxCollider posX;
	private BoxCollider negX;

	private float startVolume = 1f;
	private float loopVolume  = 0.7f;

	private Rect box;

	[HideInInspector]
	public Bounds shieldBounds;

	private float defaultPrefabRenderDist;
	private TerrainManager terrain;

	void Awake()
	{
		instance    = this;
		mat         = shieldMesh.GetComponent<Renderer> ().material;
		roof        = gameObject.AddComponent<BoxCollider>();
		posZ        = gameObject.AddComponent<BoxCollider>();
		negZ        = gameObject.AddComponent<BoxCollider>();
		posX        = gameObject.AddComponent<BoxCollider>();
		negX        = gameObject.AddComponent<BoxCollider>();
		roof.enabled  = false;
		posZ.enabled  = false;
		negZ.enabled  = false;
		posX.enabled  = false;
		negX.enabled  = false;

		widthPerU = mat.GetTextureScale("_SliceGuide").x / shieldWidth;

		source      = SoundUtils.AddAudioSource(gameObject, true);
		loop        = SoundUtils.AddAudioSource(gameObject, false);
		loop.clip   = loopClip;
		loop.loop   = true;
		loop.spatialize = false;
		loop.volume = 0f;

		terrain         = TerrainManager.instance;
		defaultPrefabRenderDist = terrain.prefabRenderDistance;
	}
	
	void Update ()
	{
		// shieldOn is set before the coroutine's first yield, so one coroutine starts per change
		// rather than one per frame.
		if(on && !shieldOn || !on && shieldOn)
			StartCoroutine(ToggleShield());

		PulseShieldMaterial();
		ModulateLoopVolume();
		AllowPlayerBackInside();
	}

	void AllowPlayerBackInside()
	{
		if(!shieldOn)
			return;

		// Colliders are enabled only while the listener is inside shieldBounds, so from outside
		// the walls do not block the way in.
		bool listenerInside = shieldBounds.Contains(listener.transform.position);

		roof.enabled = listenerInside;
		posZ.enabled = listenerInside;
		negZ.enabled = listenerInside;
		posX.enabled = listenerInside;
		negX.enabled = listenerInside;

		if(listenerInside)
		{
			// Inside, a fixed render distance of 100 applies; the saved default returns outside
			// and when the shield drops.
			terrain.prefabRenderDistance = 100f;
		}
		else 
		{
			terrain.prefabRenderDistance = defaultPrefabRenderDist;
		}
	}

	void ModulateLoopVolume()
	{
		if(!on)
			return;

		Vector3 p = listener.position;

		// box stores world z in its y axis, so the listener's z is measured against the rect's y
		// edges.
		float l = Mathf.Abs(box.min.x - p.x);
		float r = Mathf.Abs(box.max.x - p.x);
		float f = Mathf.Abs(box.min.y - p.z);
		float b = Mathf.Abs(box.max.y - p.z);

		float xWallDist = Mathf.Min(l, r);
		float zWallDist = Mathf.Min(f, b);

		float wallDist = Mathf.Min(xWallDist, zWallDist);

		float falloffDist = 25f;
		wallDist = Mathf.Min(falloffDist, wallDist);
		// Volume rises linearly over the last 25 units. Being 25 or more from the nearest wall
		// gives 0, 10 away gives (25-10)/25*0.7 = 0.42, and at the wall it is 0.7.
		loop.volume = ((falloffDist - wallDist)/falloffDist) * loopVolume;
	}

	IEnumerator ToggleShield()
	{
		shieldOn = on;

		if(on)
		{
			// The shield is grounded at y = 0 whatever height was passed to SetShieldOn.
			position.y = 0;
			transform.position = position;
			shieldMesh.transform.localScale = new Vector3(shieldWidth, shieldHeight, shieldWidth);
			mat.SetTextureScale("_SliceGuide", new Vector2(widthPerU * shieldWidth, 2f));
			loop.volume = 0f;
			loop.Play();
			source.PlayOneShot(startClip, startVolume);
			CloudManager.instance.cloudGroup.gameObject.SetActive(false);
			
		}
		else 
		{
			loop.Stop();
			terrain.prefabRenderDistance = defaultPrefabRenderDist;
			CloudManager.instance.cloudGroup.gameObject.SetActive(true);
		}

		// This runs after transform.position is moved, because box and shieldBounds are built from
		// it.
		ToggleCollision();

		cutoff       = mat.GetFloat("_VCutoff");
		targetCutoff = on ? onCuttoff : offCutoff;

		frame.gameObject.SetActive(true);
		shieldMesh.SetActive(true);

		while(true)
		{
			cutoff = Mathf.MoveTowards(cutoff, targetCutoff, onOffSpeed * Time.deltaTime);
			mat.SetFloat("_VCutoff", cutoff);

			Vector3 framePos = new Vector3(0,0,0);

			// Below startTranslationV the frame rises from 0 to 1. Above it, the frame shrinks;
			// with the defaults, a cutoff of 2.0 gives scale 1-(0.5/1.0) = 0.5.
			if(cutoff <= startTranslationV)
			{
				framePos.y = cutoff / startTranslationV;
				frame.localScale = Vector3.one;
			}
			else
			{
				float scale = 1 - ((cutoff - startTranslationV) / (offCutoff - startTranslationV));
				frame.localScale = new Vector3(scale, scale, scale);
				framePos.y = 1;
			}

			frame.localPosition = framePos;

			// Both objects stay visible throughout the animation and are hidden at the end only
			// when the shield was lowered.
			if( Mathf.Abs(cutoff - targetCutoff) < 0.01f )
			{
				frame.gameObject.SetActive(shieldOn);
				shieldMesh.SetActive(shieldOn);
				break;
			}

			yield return null;
		}
	}

	void PulseShieldMaterial()
	{
		offset.x = Mathf.Sin(Time.time * 0.05f) * 0.5f;
		mat.SetTextureOffset("_SliceGuide", offset);

		mat.SetFloat("_SliceAmount", Mathf.Abs( Mathf.Sin(Time.timeSinceLevelLoad * pulseSpeed) * pulseMag) );
	}


	public void SetShieldOn(Vector3 p, float width)
	{
		position    = p;
		shieldWidth = width;
		on          = true;
	}

	public void ToggleCollision()
	{
		roof.enabled        = on;
		posZ.enabled        = on;
		negZ.enabled        = on;
		posX.enabled        = on;
		negX.enabled        = on;

		if(on)
		{
			float halfHeight = shieldHeight * 0.5f;
			float halfWidth  = shieldWidth * 0.5f;
			roof.center     = new Vector3(0, shieldHeight, 0);
			roof.size       = new Vector3(shieldWidth, shieldThickness, shieldWidth);
			posZ.center     = new Vector3(0, halfHeight, halfWidth);
			posZ.size       = new Vector3(shieldWidth, shieldHeight, shieldThickness);
			negZ.center     = new Vector3(0, halfHeight, -halfWidth);
			negZ.size       = new Vector3(shieldWidth, shieldHeight, shieldThickness);
			posX.center     = new Vector3(halfWidth, halfHeight, 0);
			posX.size       = new Vector3(shieldThickness, shieldHeight, shieldWidth);
			negX.center     = new Vector3(-halfWidth, halfHeight, 0);
			negX.size       = new Vector3(shieldThickness, shieldHeight, shieldWidth);

			// box is the world x/z footprint, and shieldBounds spans y from 0 to shieldHeight over
			// it.
			box = Rect.MinMaxRect(transform.position.x - halfWidth, transform.position.z - halfWidth, transform.position.x + halfWidth, transform.position.z + halfWidth);

			Vector3 boxSize = new Vector3(shieldWidth, shieldHeight, shieldWidth);
			shieldBounds = new Bounds(new Vector3(box.center.x, shieldHeight * 0.5f, box.center.y), boxSize);
		}
	}

	public Vector3 ClampToWithinShield(Vector3 position)
	{
		if(!shieldOn)
			return position;

		Vector3 boxSize = new Vector3(shieldWidth, shieldHeight, shieldWidth);
		// Shrinking to 90% keeps clamped points inside the walls; width 200 gives a 180-wide box,
		// 10 units in from each wall.
		boxSize *= 0.9f;

		Bounds bounds = new Bounds(new Vector3(box.center.x, shieldHeight * 0.5f, box.center.y), boxSize);

		if(bounds.Contains(position))
			return position;

		return bounds.ClosestPoint(position);
	}

	public Vector3 ClampOutsideShield(Vector3 position)
	{
		if(!shieldOn)
			return position;

		Vector3 boxSize = new Vector3(shieldWidth, shieldHeight, shieldWidth);
		// Points within 1.2 times the shield box come back unchanged, and farther ones are pulled
		// onto its surface. Width 200 gives a 240-wide box.
		boxSize *= 1.2f;

		Bounds bounds = new Bounds(new Vector3(box.center.x, shieldHeight * 0.5f, box.center.y), boxSize);

		if(bounds.Contains(position))
			return position;

		return bounds.ClosestPoint(position);
	}
}
