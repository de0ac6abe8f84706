/*
 * Plays looping peace and combat music for the scene's biome, plus an altitude track, on sources
 * created in Awake. Other code calls PlayerIsInDanger to max out dangerLevel. Update lets that
 * level decay after a delay and fades the combat track in or out over a peace track held at master
 * volume. The combat track is re-synced to the peace track's sample position every frame. Start
 * relies on Awake having created the sources.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviour
{
	public static MusicManager instance;

	public AudioMixerGroup mixerGroup;

	[Header("Source Music Tracks")]
	private AudioSource combatSource;
	private AudioSource peaceSource;
	private float combatVolume;

	public float masterMusicVolume = 1f;

	[Range(0f, 1f)]
	[Header("Amount of Danger")]
	public float dangerLevel;
	public float timeSinceNewDanger;
	public float delayBlendToPeace = 3f;
	public float delayBlendToCombat = 1.5f;
	float blendToPeaceSpeed  = 1f/6f;
	float blendToCombatSpeed = 1f/2f;
	private float timeInDanger;
	private bool inDanger;

	[Header("High Altitude")]
	public Transform mainCamera;
	public AudioClip altitudeClip;
	private AudioSource altitudeSource;
	public float altitudeVol = 1f;
	
	void Awake()
	{
		instance                            = this;
		combatSource                        = SoundUtils.AddAudioSource(gameObject, false);
		combatSource.loop                   = true;
		peaceSource                         = SoundUtils.AddAudioSource(gameObject, false);
		peaceSource.loop                    = true;
		// Only the two music sources go through mixerGroup; the altitude source keeps its default
		// output.
		combatSource.outputAudioMixerGroup = mixerGroup;
		peaceSource.outputAudioMixerGroup  = mixerGroup;
		altitudeSource                      = SoundUtils.AddAudioSource(gameObject, false);
		altitudeSource.loop                 = true;
		altitudeSource.clip                 = altitudeClip;
	}

	void Start()
	{
		peaceSource.volume  = masterMusicVolume;
		combatSource.volume = combatVolume * masterMusicVolume;

		switch (TerrainManager.instance.biome)
		{
			// DEEPROOT_GROVE reuses the florid vale tracks, and a biome not listed here leaves
			// both clips unset.
			case BiomeEnum.DEEPROOT_GROVE : LoadMusicTracks ("01_florid_vale_peace", "01_florid_vale_combat"); break;
			case BiomeEnum.FLORID_VALE    : LoadMusicTracks ("01_florid_vale_peace", "01_florid_vale_combat"); break;
			case BiomeEnum.FLORID_PEAKS   : LoadMusicTracks ("02_florid_peaks_peace", "02_florid_peaks_combat"); break;
			case BiomeEnum.GOLDEN_FOREST  : LoadMusicTracks ("03_golden_forest_peace", "03_golden_forest_combat"); break;
			case BiomeEnum.GOLDEN_WASTE   : LoadMusicTracks ("04_golden_waste_peace", "04_golden_waste_combat"); break;
			case BiomeEnum.MOTTLED_SWAMP  : LoadMusicTracks ("05_mottled_swamp_peace", "05_mottled_swamp_combat"); break;
			case BiomeEnum.MOTTLED_SLAG   : LoadMusicTracks ("06_mottled_slag_peace", "06_mottled_slag_combat"); break;
			case BiomeEnum.SINKING_WOOD   : LoadMusicTracks ("07_sinking_wood_peace", "07_sinking_wood_combat"); break;
			case BiomeEnum.SINKING_CLIFFS : LoadMusicTracks ("08_sinking_cliffs_peace", "08_sinking_cliffs_combat"); break;
			case BiomeEnum.GASPING_BURROWS : LoadMusicTracks ("09_gasping_burrows_peace", "09_gasping_burrows_combat"); break;
		}

		peaceSource.Play();
		combatSource.Play();
		altitudeSource.Play();

		if(Application.isEditor && ArgonDebugMode.instance.developing)
		{
			gameObject.SetActive(false);
		}
	}

	void LoadMusicTracks(string peace, string combat)
	{
		peaceSource.clip  = (AudioClip)Resources.Load("sounds/music/"+peace, typeof(AudioClip));
		combatSource.clip = (AudioClip)Resources.Load("sounds/music/"+combat, typeof(AudioClip));
	}

	void Update()
	{
		UpdateHighAltitudeTrack();
		UpdateCombatVolume();
	}

	void UpdateHighAltitudeTrack()
	{
		// Height is floored at 1 and scaled so y = 180 gives full altitudeVol; for example, y = 90
		// gives half of it.
		float y = Mathf.Max(1f, mainCamera.position.y);
		altitudeSource.volume = (y/180f) * altitudeVol;
	}

	void UpdateCombatVolume()
	{
		combatSource.timeSamples = peaceSource.timeSamples;

		// Blend from Peace to Combat music depending on danger level.
		timeSinceNewDanger += Time.deltaTime;
		// Danger decays only after delayBlendToPeace seconds pass with no new PlayerIsInDanger
		// call. At 1/6 per second, a level of 1 then takes six more seconds to reach 0.
		if(timeSinceNewDanger > delayBlendToPeace)
		{ 
			dangerLevel -= blendToPeaceSpeed * Time.deltaTime;
		}
		
		dangerLevel = Mathf.Max(0, dangerLevel);

		// Combat fades in only once dangerLevel has stayed above 0.5 for delayBlendToCombat
		// seconds. With the defaults, a single call keeps it above 0.5 for 3 + 3 = 6 seconds.
		if(dangerLevel > 0.5f)
		{
			timeInDanger += Time.deltaTime;
		}
		else 
		{
			timeInDanger = 0;
		}

		inDanger = timeInDanger > delayBlendToCombat;
		
		if(inDanger)
		{
			// Fades in at 1/2 per second (two seconds to full) and out at 1/6 per second (six
			// seconds to silent).
			combatVolume += Time.deltaTime * blendToCombatSpeed;
		}
		else 
		{
			combatVolume -= Time.deltaTime * blendToPeaceSpeed;
		}

		combatVolume = Mathf.Clamp01(combatVolume);

		combatSource.volume = combatVolume * masterMusicVolume;
		peaceSource.volume  = masterMusicVolume;
	}

	/// <summary>
	/// Repeated calls keep resetting the decay timer, so combat music holds while danger keeps
	/// arriving.
	/// </summary>
	public void PlayerIsInDanger()
	{
		dangerLevel = 1f;
		timeSinceNewDanger = 0;
	}
}
