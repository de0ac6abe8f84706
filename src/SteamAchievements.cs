using UnityEngine;
using Steamworks;

/// <summary>
/// Members are used as indexes into m_Stats and their names as Steam stat API names, so order and
/// spelling must match the m_Stats array and the partner site.
/// </summary>
public enum SteamStatID
{
	NUM_WINS,
	NUM_DEATHS,
	FOOD_EATEN,
	SECONDS_IN_GAME
};

/// <summary>
/// Keeps a local copy of Steam stats and achievements, evaluates unlock thresholds every frame once
/// Steam has delivered data, and stores changes back to Steam.
/// </summary>
public class SteamAchievements : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the last instance to wake wins.
	/// </summary>
	public static SteamAchievements instance;

	public bool enableStatsAndAchievements = true;
	private class SteamStat
	{
		/// <summary>
		/// Each stat's name is its enum name, which is the key passed to GetStat and SetStat.
		/// </summary>
		public SteamStatID id = 0;
		public string name = "";
		public int value = 0;
		
		public SteamStat(SteamStatID inID)
		{
			id = inID;
			name = inID.ToString();
			value = 0;
		}
	}
		
	private class Achievement_t
	{
		public Achievement m_eAchievementID;
		public string m_strName;
		public string m_strDescription;
		public bool m_bAchieved;
		
		/// <summary>
		/// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
		/// </summary>
		/// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
		/// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
		/// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
		public Achievement_t(Achievement achievementID, string name, string desc)
		{
			m_eAchievementID = achievementID;
			m_strName = name;
			m_strDescription = desc;
			m_bAchieved = false;
		}
	}
		
	// Defining our achievements
	private Achievement_t[] m_Achievements = new Achievement_t[] {
		new Achievement_t(Achievement.FORAGER, "Forager", ""),
		new Achievement_t(Achievement.MASTER_FORAGER, "Master Forager", ""),
		new Achievement_t(Achievement.STARVING, "Starving", ""),
		new Achievement_t(Achievement.FEARLESS, "Fearless", ""),
		new Achievement_t(Achievement.HORRIFIED, "Horrified", ""),
		new Achievement_t(Achievement.DEDICATED, "Dedicated", ""),
		new Achievement_t(Achievement.COMPELLED, "Compelled", ""),
		new Achievement_t(Achievement.OBSESSED, "Obsessed", ""),
		new Achievement_t(Achievement.DEEPROOT_SAVIOR, "Deeproot Savior", ""),
		new Achievement_t(Achievement.GNOME_LEGEND, "Gnome Legend", ""),
		new Achievement_t(Achievement.VITALORS_SAVIOR, "Vitalor's Savior", ""),
		new Achievement_t(Achievement.HARDCORE, "Hardcore", ""),
		new Achievement_t(Achievement.WIZARD, "Hardcore", ""),
		new Achievement_t(Achievement.MASTER_WIZARD, "Master Wizard", ""),
		new Achievement_t(Achievement.DRUID_ACOLYTE, "Druid Acolyte", ""),
		new Achievement_t(Achievement.DRUID, "Druid", ""),
		new Achievement_t(Achievement.MASTER_DRUID, "Master Druid", ""),
		new Achievement_t(Achievement.PYROMANCER_ACOLYTE, "Pyromancer Acolyte", ""),
		new Achievement_t(Achievement.PYROMANCER, "Pyromancer", ""),
		new Achievement_t(Achievement.MASTER_PYROMANCER, "Master Pyromancer", ""),
		new Achievement_t(Achievement.WARLOCK, "Warlock", ""),
		new Achievement_t(Achievement.MASTER_WARLOCK, "Master Warlock", ""),
		new Achievement_t(Achievement.QUEEN_KILLER, "Queen Killer", ""),
		new Achievement_t(Achievement.KING_KILLER, "King Killer", ""),
		new Achievement_t(Achievement.BLOAT_KILLER, "Bloat Killer", ""),
		new Achievement_t(Achievement.SAGE, "Sage", ""),
		new Achievement_t(Achievement.GURU, "Guru", ""),
		new Achievement_t(Achievement.DIAMOND_CUTTER, "Diamond Cutter", ""),
		new Achievement_t(Achievement.EMERALD_CUTTER, "Emerald Cutter", ""),
		new Achievement_t(Achievement.RUBY_CUTTER, "Ruby Cutter", ""),
		new Achievement_t(Achievement.SAILOR, "Savior", ""),
		new Achievement_t(Achievement.SOUL_COLLECTOR, "Soul Collector", ""),
		new Achievement_t(Achievement.SOUL_HOARDER, "Soul Hoarder", ""),
		new Achievement_t(Achievement.EARTH_CHANNELER, "Earth Channeler", ""),
		new Achievement_t(Achievement.FLAME_CHANNELER, "Flame Channeler", ""),
		new Achievement_t(Achievement.MANA_CHANNELER, "Mana Channeler", "")
	};

	// Defining our stats for saving
	private SteamStat[] m_Stats = new SteamStat[] {
		new SteamStat(SteamStatID.NUM_WINS),
		new SteamStat(SteamStatID.NUM_DEATHS),
		new SteamStat(SteamStatID.FOOD_EATEN),
		new SteamStat(SteamStatID.SECONDS_IN_GAME)
	};

	private CGameID m_GameID;
	private bool m_bRequestedStats;
	private bool m_bStatsValid;
	private bool m_bStoreStats;
	
	/// <summary>
	/// Callback handles are kept as fields so they stay alive and keep receiving Steam events.
	/// </summary>
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	private void Awake()
	{
		instance = this;
		enableStatsAndAchievements = true;
	}

	private void OnEnable()
	{
		if (!SteamManager.Initialized)
			return;
		
		// Cache the GameID for use in the Callbacks
		m_GameID = new CGameID(SteamUtils.GetAppID());
		
		// Callbacks are created here rather than in Awake so they are only registered when Steam
		// is initialized.
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

		// These need to be reset to get the stats upon an Assembly reload in the Editor.
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}


	private float secondsPlayed = 0;
	private void Update()
	{
		if (!enableStatsAndAchievements) return;
		
		if (!SteamManager.Initialized)
			return;

		// Runs every frame but returns at once after the first request succeeds, so stats are
		// requested only once per enable.
		RequestStats();

		// Nothing is evaluated or stored until Steam's data has arrived, so local zeros never
		// overwrite the user's saved stats.
		if (!m_bStatsValid)
		{
			return;
		}
		
		// update stats
		UpdateGeneralStats();
		
		// Evaluate achievements
		UnlockAchievments();

		// Store stats in the Steam database if necessary
		SaveStats();
	}

	/// <summary>
	/// Accumulates unscaled time so play time still counts while the game is paused with a zero
	/// time scale.
	/// </summary>
	void UpdateGeneralStats()
	{
		secondsPlayed += Time.unscaledDeltaTime;
		if (secondsPlayed >= 5)
		{
			// Subtracts the 5 credited seconds and keeps any remainder, so the stat tracks
			// real time.
			secondsPlayed = secondsPlayed - 5;
			AddToStat(SteamStatID.SECONDS_IN_GAME, 5); //increment every 5seconds
		}
	}
	
	//-----------------------------------------------------------------------------
	// Purpose: Unlock this achievement
	//-----------------------------------------------------------------------------
	private void UnlockAchievement(Achievement_t achievement)
	{
		achievement.m_bAchieved = true;

		// mark it down
		SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

		// Store stats end of frame
		m_bStoreStats = true;
	}

	//-----------------------------------------------------------------------------
	// Purpose: See if any new achievements are to be unlocked
	//-----------------------------------------------------------------------------
	private void UnlockAchievments()
	{
		// Achievements already unlocked are skipped, so each is set at most once per session; ones
		// with no case here unlock only through SetAchievementUnlocked.
		foreach (Achievement_t achievement in m_Achievements)
		{
			if (achievement.m_bAchieved == true)
				continue;

            switch (achievement.m_eAchievementID)
            {
				case Achievement.FORAGER:
                    if (m_Stats[(int)SteamStatID.FOOD_EATEN].value >= 20)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
				case Achievement.MASTER_FORAGER:
					if (m_Stats[(int)SteamStatID.FOOD_EATEN].value >= 100)
					{
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.FEARLESS:
					if (m_Stats[(int)SteamStatID.NUM_DEATHS].value >= 5)
					{
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.HORRIFIED:
					if (m_Stats[(int)SteamStatID.NUM_DEATHS].value >= 10)
					{
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.DEDICATED:
					// SECONDS_IN_GAME is compared as seconds: 18000 = 5 * 3600.
					if (m_Stats[(int)SteamStatID.SECONDS_IN_GAME].value >= 18000) //5hours
					{
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.COMPELLED:
					if (m_Stats[(int)SteamStatID.SECONDS_IN_GAME].value >= 36000) //10hours
					{
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.OBSESSED:
					if (m_Stats[(int)SteamStatID.SECONDS_IN_GAME].value >= 180000) //50hours
					{
						UnlockAchievement(achievement);
					}
					break;
				case Achievement.GNOME_LEGEND:
					if (m_Stats[(int)SteamStatID.NUM_WINS].value >= 3)
					{
						UnlockAchievement(achievement);
					}
					break;
            }
        }
	}

	//-----------------------------------------------------------------------------
	// Purpose: We have stats data from Steam. It is authoritative, so update
	//			our data with those results now.
	//-----------------------------------------------------------------------------
	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized)
			return;
		
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			if (EResult.k_EResultOK == pCallback.m_eResult)
			{
				Debug.Log("Received stats and achievements from Steam\n");
				
				// Marked valid before loading values; Update cannot run in between, since
				// callbacks run on the main thread.
				m_bStatsValid = true;

				// load achievements
				foreach (Achievement_t achievement in m_Achievements)
				{
					// On failure m_bAchieved is left as GetAchievement's out value, and the
					// locally set display name and description stay.
					bool ret = SteamUserStats.GetAchievement(achievement.m_eAchievementID.ToString(), out achievement.m_bAchieved);
					if (ret)
					{
						achievement.m_strName = SteamUserStats.GetAchievementDisplayAttribute(achievement.m_eAchievementID.ToString(), "name");
						achievement.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(achievement.m_eAchievementID.ToString(), "desc");
					}
					else
					{
						Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + achievement.m_eAchievementID +
						                 "\nIs it registered in the Steam Partner site?");
					}
				}
				
				//load stats
				foreach (SteamStat stat in m_Stats)
				{
					// The value is overwritten with Steam's authoritative number, discarding any
					// local additions made before stats arrived.
					SteamUserStats.GetStat(stat.name, out stat.value);
				}
			}
			else
			{
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Our stats data was stored!
	//-----------------------------------------------------------------------------
	private void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			if (EResult.k_EResultOK == pCallback.m_eResult)
			{
				Debug.Log("StoreStats - success");
			}
			else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
			{
				// One or more stats we set broke a constraint. They've been reverted,
				// and we should re-iterate the values now to keep in sync.
				Debug.Log("StoreStats - some failed to validate");

				// On k_EResultInvalidParam Steam has reverted the rejected values, so a fake
				// successful receive reloads everything from Steam to stay in sync.
				UserStatsReceived_t callback = new UserStatsReceived_t();
				callback.m_eResult = EResult.k_EResultOK;
				callback.m_nGameID = (ulong)m_GameID;
				OnUserStatsReceived(callback);
			}
			else
			{
				Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: An achievement was stored
	//-----------------------------------------------------------------------------
	private void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			// A max progress of 0 means a full unlock rather than a progress notification.
			if (0 == pCallback.m_nMaxProgress)
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			}
			else
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Store stats in the Steam database
	//-----------------------------------------------------------------------------
	private void SaveStats()
	{
		// Only stores when something changed, because StoreStats is rate limited.
		if (!m_bStoreStats)
			return;
		
		// already set any achievements in UnlockAchievement

		// set stats
		foreach (SteamStat stat in m_Stats)
		{
			SteamUserStats.SetStat(stat.name, stat.value);
		}

		// The basic call to persist Steam stats is:
		//		SteamUserStats.StoreStats()
		// - Stats and Achievements are not persisted to the user's Steam account until the
		//	 you call StoreStats() (or the game shuts down normally).
		// - When we get a callback that StoreStats() succeeded, the data then exists in 
		//	 Steam server.
		//
		// However, there is a rate limit of 10 calls per 10 minutes, after which further calls to StoreStats()
		// will automatically fail for 10 minutes before attempting to contact the server again. Note,
		// this automatically is rate-limited, so calling it more than 10 times in 10 minutes won't result in
		// any errors, the function call will just fail (after it has made an attempt to contact the server)
		//
		// In addition, it is extremely important that you save one last time after the game is complete and
		// your internal data is finalized, otherwise your most recent data will not be seen by the user
		// because StoreStats() was never called on the last update before the game exited !!!
		//

		
		
		bool ret = SteamUserStats.StoreStats();
		// The flag stays set on failure, so the store is retried on the next frame.
		m_bStoreStats = !ret;
		// If this failed, we never sent anything to the server, try again later!!
	}
	
	//-----------------------------------------------------------------------------
	// Purpose: Unlocks the given achievement if it is not unlocked yet.
	//-----------------------------------------------------------------------------
	public void SetAchievementUnlocked(Achievement id)
	{
		if (!SteamManager.Initialized)
			return;
		
		foreach (Achievement_t achievement in m_Achievements)
		{
			if (achievement.m_eAchievementID != id)
				continue;
			
			if (achievement.m_bAchieved)
				return;
			
			UnlockAchievement(achievement);
			break;
		}
	}
	
	/// <summary>
	/// Changes only the local copy; Update pushes it to Steam via SaveStats. Amounts are not
	/// clamped, so negatives decrease the stat.
	/// </summary>
	public void AddToStat(SteamStatID id, int amount)
	{
		if (!SteamManager.Initialized)
			return;
		
		for (int i = 0; i < m_Stats.Length; i++)
		{
			if (m_Stats[i].id != id)
				continue;
			
			m_Stats[i].value = m_Stats[i].value + amount;
			break;
		}
			
		m_bStoreStats = true;
	}
	
	//-----------------------------------------------------------------------------
	// Purpose: Request stats
	//-----------------------------------------------------------------------------
	private void RequestStats()
	{
		// Are are stats loaded yet?
		if (m_bRequestedStats)
			return;

		// If Steamworks is not initialized don't bother
		if (!SteamManager.Initialized)
		{
			// Marked as requested so an uninitialized Steam is not polled every frame.
			m_bRequestedStats = true;
			return;
		}
		
		//Steam will automatically load stats and achievements when the user is logged in, so this isn't generally required
		//This snippet is for startiung a refresh after you've already received your initial data.
		//Requesting current stats will cancel any outstanding StoreStats() calls, so don't use this unless you need to
		bool ret = SteamUserStats.RequestCurrentStats();
		// Stays false on failure, so the request is retried next frame.
		m_bRequestedStats = ret;
	}
}
