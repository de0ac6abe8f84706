/*
 * Plays the player's sounds. Start loads every clip from Resources and builds the faders and the
 * shared AudioSourceBank; after that, each frame Update works out the ground material, adds up the
 * distance moved and fires a footstep once that distance passes a threshold. Update does nothing
 * until AssignPlayer supplies the player, because fpsPlayer stays null until then. The underwater,
 * levitation and jump-hold loops are switched from FPSMovement flags each frame, with pitch taken
 * from mana. The public Play methods are one-shot triggers for other code, and all of them play
 * through the same source bank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The order of these members must match the order Start adds sets to clipBank, because Update and
/// PlayLandClip index that list with (int)currentMaterial, so DIRT is 0 and SAND is 4.
/// </summary>
public enum AudioMat
{
	DIRT,
	FOLIAGE,
	WATER,
	STONE,
	SAND,
}

public class PlayerAudio : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the most recently awakened PlayerAudio is the one other code reaches.
	/// </summary>
	public static PlayerAudio instance;

	[Header("Material Player Currently Standing On")]
	public AudioMat currentMaterial = AudioMat.DIRT;

	/// <summary>
	/// Grows by the distance moved each frame and goes back to zero when a footstep or swim stroke
	/// sounds.
	/// </summary>
	float distSinceStep = 0.0f;

	/// <summary>
	/// Walking sounds a step every 2.5 units travelled. Swimming waits for 9 units.
	/// </summary>
	float distancePerStep = 2.5f;
	float distancePerSwim = 9.0f;

	Vector3 lastPosition;

	/// <summary>
	/// Starts at -20 so the 0.3 s no-footstep window after a landing is already over at startup:
	/// with Time.time = 0, -20 + 0.3 &lt; 0 holds.
	/// </summary>
	float timeLanded = -20.0f;
	
	/// <summary>
	/// One FootstepClipSet per AudioMat, indexed by the enum's integer value.
	/// </summary>
	List<FootstepClipSet> clipBank;

	AudioClip[] dirtClips;
	AudioClip dirtLand;
	float dirtVolume = 0.5f;

	AudioClip[] foliageClips;
	AudioClip foliageLand;
	float foliageVolume = 0.1f;

	AudioClip[] waterClips;
	AudioClip waterLand;
	float waterVolume = 0.2f;

	AudioClip[]	stoneClips;
	AudioClip	stoneLand;
	float stoneVolume = 0.8f;

	AudioClip[]	sandClips;
	AudioClip sandLand;
	float sandVolume = 0.5f;

	AudioLoopFader underWaterFader;
	AudioClip bubblePop;
	float bubblePopVolume = 1.0f;

	AudioClip[] painSmallClips;
	AudioClip[] painBigClips;
	AudioClip painDrownClip;

	float painLittleVolume = 0.6f;
	float painBigVolume = 0.6f;
	float painDrownVolume = 1.0f;

	AudioClip catchBreathClip;
	AudioClip catchBreathClipHard;
	float catchBreathVolume = 0.5f;

	AudioClip[] dieClips;
	AudioClip dieDrownClip;
	float dieVolume = 0.6f;
	float dieDrownVolume = 0.4f;

	AudioClip[] jumpClips;
	float jumpVolume = 0.3f;

	AudioClip eatClip;
	float eatVolume = 0.6f;

	AudioClip nightmareClip;
	float nightmareVolume = 0.6f;

	AudioClip hungryClip;
	float hungryVolume = 1.0f;

	AudioClip poisonedClip;
	float poisonedVolume = 1.0f;

	AudioClip traumatizedClip;
	float traumatizedVolume = 1.0f;

	AudioLoopFader levitationLoop;
	AudioLoopFader jumpHoldLoop;

	AudioSourceBank sources;

	GameObject playerObj;
	FPSPlayer fpsPlayer;
	FPSMovement fpsMovement;
	TerrainManager terrain;
	/// <summary>
	/// Reused as the out target of the terrain raycast every frame.
	/// </summary>
	VoxelRayCastHit hit;

	private void Awake()
	{
		instance = this;
	}

	private void Start ()
	{
		terrain = TerrainManager.instance;
		// Every one-shot in this class plays through this bank.
		sources = new AudioSourceBank(gameObject, false, 10);

		string path = "sounds/footsteps/";

		// dirt
		dirtLand = (AudioClip)Resources.Load(path + "land_dirt", typeof(AudioClip));
		// Each array size must match how many numbered files exist, starting from _1.
		// Resources.Load returns null for a missing file, which leaves a null entry.
		dirtClips = new AudioClip[4];
		for (int i = 0; i < dirtClips.Length; i++)
		{
			string num = (i + 1).ToString();
			dirtClips[i] = (AudioClip)Resources.Load(path + "step_dirt_" + num, typeof(AudioClip));
		}

		// foliage
		foliageLand = (AudioClip)Resources.Load(path + "land_foliage", typeof(AudioClip));
		foliageClips = new AudioClip[25];
		for (int i = 0; i < foliageClips.Length; i++)
		{
			string num = (i + 1).ToString();
			foliageClips[i] = (AudioClip)Resources.Load(path + "step_foliage_" + num, typeof(AudioClip));
		}

		// water
		waterLand = (AudioClip)Resources.Load(path + "land_water", typeof(AudioClip));
		waterClips = new AudioClip[1];
		for (int i = 0; i < waterClips.Length; i++)
		{
			string num = (i + 1).ToString();
			waterClips[i] = (AudioClip)Resources.Load(path + "step_water_" + num, typeof(AudioClip));
		}

		// stone
		stoneLand = (AudioClip)Resources.Load(path + "land_stone", typeof(AudioClip));
		stoneClips = new AudioClip[30];
		for(int i = 0; i < stoneClips.Length; ++i)
		{
			string num = (i + 1).ToString();
			stoneClips[i] = (AudioClip)Resources.Load(path + "step_rock_" + num, typeof(AudioClip));
		}

		// sand
		sandLand = (AudioClip)Resources.Load(path + "land_sand", typeof(AudioClip));
		sandClips = new AudioClip[17];
		for(int i = 0; i < sandClips.Length; ++i)
		{
			string num = (i + 1).ToString();
			sandClips[i] = (AudioClip)Resources.Load(path + "step_sand_" + num, typeof(AudioClip));
		}

		// Create clip bank that the footsteps use to get a random step and play the sound.
		clipBank = new List<FootstepClipSet>(4);
		clipBank.Add(new FootstepClipSet(dirtClips, dirtLand, dirtVolume, 0.1f));
		clipBank.Add(new FootstepClipSet(foliageClips, foliageLand, foliageVolume, 0.2f));
		clipBank.Add(new FootstepClipSet(waterClips, waterLand, waterVolume, 0.05f));
		clipBank.Add(new FootstepClipSet(stoneClips, stoneLand, stoneVolume, 0.1f));
		clipBank.Add(new FootstepClipSet(sandClips, sandLand, sandVolume, 0.1f));

		path = "sounds/player/";

		// small pain sounds
		painSmallClips = new AudioClip[7];
		// File names are numbered from 1, so index i loads player_pain_sm_(i+1).
		for (int i = 0; i < painSmallClips.Length; i++)
			painSmallClips[i] = (AudioClip)Resources.Load(path + "player_pain_sm_" + (i+1).ToString(), typeof(AudioClip));

		// big pain sounds
		painBigClips = new AudioClip[3];
		for (int i = 0; i < painBigClips.Length; i++)
			painBigClips[i] = (AudioClip)Resources.Load(path + "player_pain_big_" + (i + 1).ToString(), typeof(AudioClip));

		// drowning sound
		painDrownClip = (AudioClip)Resources.Load("sounds/player/pain_drown", typeof(AudioClip));

		// catch breath sound
		catchBreathClip = (AudioClip)Resources.Load(path + "player_catch_breath", typeof(AudioClip));
		catchBreathClipHard = (AudioClip)Resources.Load(path + "player_catch_breath_hard", typeof(AudioClip));

		// death sound
		dieClips = new AudioClip[10];
		for (int i = 0; i < dieClips.Length; i++)
			dieClips[i] = (AudioClip)Resources.Load(path + "player_die_" + (i+1).ToString(), typeof(AudioClip));

		dieDrownClip = (AudioClip)Resources.Load(path + "player_die", typeof(AudioClip));

		// jump sounds
		jumpClips = new AudioClip[10];
		for (int i = 0; i < jumpClips.Length; i++)
			jumpClips[i] = (AudioClip)Resources.Load(path + "player_jump_" + (i+1).ToString(), typeof(AudioClip));

		// eating sound
		eatClip = (AudioClip)Resources.Load("sounds/player/eat", typeof(AudioClip));
		hungryClip = (AudioClip)Resources.Load("sounds/player/player_hungry", typeof(AudioClip));
		poisonedClip = (AudioClip)Resources.Load("sounds/player/player_poisoned", typeof(AudioClip));
		traumatizedClip = (AudioClip)Resources.Load("sounds/player/player_traumatized", typeof(AudioClip));
		nightmareClip = (AudioClip)Resources.Load("sounds/player/player_nightmare", typeof(AudioClip));

		// jump levitate
		AudioClip levClip = (AudioClip)Resources.Load("sounds/player/jump_hold", typeof(AudioClip));
		// The levitation and jump-hold loops load the same jump_hold clip, but each has its own
		// fader so Update can switch them separately.
		levitationLoop = SoundUtils.AddLoopFader(gameObject, levClip, false, 0.1f, 0.1f);

		// jump hold
		AudioClip jumpClip = (AudioClip)Resources.Load("sounds/player/jump_hold", typeof(AudioClip));
		jumpHoldLoop = SoundUtils.AddLoopFader(gameObject, jumpClip, false, 0.1f, 0.1f);

		// under water
		AudioClip waterClip = (AudioClip)Resources.Load("sounds/player/underwater_loop", typeof(AudioClip));
		underWaterFader = SoundUtils.AddLoopFader(gameObject, waterClip, false, 0.1f, 0.1f);
		// Caps how loud the underwater loop gets once it has faded in.
		underWaterFader.maxVolume = 0.6f;

		// bubbles
		bubblePop = (AudioClip)Resources.Load(path + "air_bubble", typeof(AudioClip));
	}

	/// <summary>
	/// Must be called before any footstep logic runs. lastPosition is reset so the first Update
	/// does not count the move from an old position as walked distance. timeLanded is set so
	/// footsteps stay silent for 0.3 s after assignment.
	/// </summary>
	public void AssignPlayer(FPSPlayer player)
	{
		fpsPlayer = player;
		playerObj = player.gameObject;
		fpsMovement = player.GetComponent<FPSMovement>();
		lastPosition = playerObj.transform.position;
		timeLanded = Time.time;
	}

	private void Update ()
	{
		if (fpsPlayer == null)
			return;

		// Get material the player is standing on.
		if (playerObj.transform.position.y <= terrain.waterLevel + 1.2f)
		{
			currentMaterial = AudioMat.WATER;
		}
		else
		{
			// Casts 2 units straight down and maps the hit voxel material through Vox.audio. With
			// no hit, for example in mid-air, it falls back to dirt.
			if (terrain.RayCast(playerObj.transform.position, Vector3.down, 2.0f, out hit))
			{
				currentMaterial = Vox.audio[hit.material];
			}
			else
			{
				currentMaterial = AudioMat.DIRT;
			}
		}

		// Track how far the player has moved since the last footstep.
		distSinceStep += (lastPosition - playerObj.transform.position).magnitude;
		lastPosition = playerObj.transform.position;

		// Play footstep sound if needed.
		if (fpsMovement.inWater)
		{
			if (distSinceStep >= distancePerSwim)
			{
				distSinceStep = 0.0f;
				sources.PlayOneShot(waterClips, waterVolume, 0.8f, 1.5f);
			}
		}
		else if (fpsMovement.nearGround && timeLanded + 0.3f < Time.time && distSinceStep >= distancePerStep)
		{
			distSinceStep = 0.0f;
			FootstepClipSet set = clipBank[(int)currentMaterial];
			sources.PlayOneShot(set.footsteps, set.stepVol, 0.8f, 1.5f);
		}

		// under water sound fading in/out
		underWaterFader.play = fpsMovement.belowWater;

		// levitation loop
		levitationLoop.play = fpsMovement.levitating;
		// A mana percent of 1 gives pitch 1.0, 0.5 gives 1.75 and 0 gives 2.5, so the loop rises
		// as mana drains.
		levitationLoop.loopingSource.pitch = (1.0f - fpsPlayer.GetManaPercent())*1.5f + 1.0f;

		// jump hold
		jumpHoldLoop.play = fpsMovement.holdingJump;
		jumpHoldLoop.loopingSource.pitch = (1.0f - fpsPlayer.GetManaPercent()) * 1.5f + 1.0f;
	}

	public void PlayBubbleSound(float pitchPercent)
	{
		// The third argument is 1 + 2 × pitchPercent. For example, 0.5 gives 2.0 and 0 gives 1.0.
		sources.PlayOneShot(bubblePop, bubblePopVolume, 1.0f + pitchPercent * 2.0f);
	}

	public void PlayDrowning()
	{
		sources.PlayOneShot(painDrownClip, painDrownVolume);
	}

	public void PlayHurtBig()
	{
		// The array overload lets the bank choose among the loaded variants. The single-clip
		// overload always plays the one clip.
		sources.PlayOneShot(painBigClips, painBigVolume);
	}

	public void PlayHurtSmall()
	{
		sources.PlayOneShot(painSmallClips, painLittleVolume);
	}

	public void PlayJumpSound()
	{
		sources.PlayOneShot(jumpClips, jumpVolume);
	}

	public void PlayCatchBreath()
	{
		// harder breath after very high damage
		if (fpsPlayer.painAmount > 0.8f)
		{
			sources.PlayOneShot(catchBreathClipHard, catchBreathVolume);
		}
		else
		{
			sources.PlayOneShot(catchBreathClip, catchBreathVolume);
		}
	}

	public void PlayDieSound()
	{
		sources.PlayOneShot(dieClips, dieVolume);
	}

	public void PlayDieDrownSound()
	{
		sources.PlayOneShot(dieDrownClip, dieDrownVolume);
	}

	public void PlayEatSound()
	{
		sources.PlayOneShot(eatClip, eatVolume);
	}

	public void PlayHungrySound()
	{
		sources.PlayOneShot(hungryClip, hungryVolume);
	}

	public void PlayPoisonedSound()
	{
		sources.PlayOneShot(poisonedClip, poisonedVolume);
	}

	public void PlayTraumatizedSound()
	{
		sources.PlayOneShot(traumatizedClip, traumatizedVolume);
	}

	public void PlayLandClip()
	{
		// Queue up a different landing type depending on what the ground is.
		timeLanded = Time.time;
		FootstepClipSet set = clipBank[(int)currentMaterial];
		sources.PlayOneShot(set.landing, set.landVol, 0.8f, 1.5f);
	}

	public void PlayNightmareClip()
	{
		sources.PlayOneShot(nightmareClip, nightmareVolume);
	}
}
