/*
 * Serializable player save holding per-mode high scores, egg timers, unlock and tutorial flags,
 * current-run stats, challenge progress, social identities, tiers and per-platform data. Several
 * properties read the session's current game mode to choose between the campaign and survival
 * fields, so they depend on SessionHandler's state. In kiosk mode the unlock and tutorial flags
 * report true without changing the stored values. Music and sound settings are kept in PlayerPrefs
 * rather than in the save. Upgrade replaces tier and leaderboard values still at -1.
 */
using System; 
using System.Collections.Generic;
using UnityEngine;

using JsonFx.Json;

using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using static Core;

using Assets.Code.Framework.Social;

[System.Serializable]
public class SaveGame {
	public string Key;

	public string MachineId;
	
	public string AnonymousIDBrainCloud = String.Empty;
	public string ProfileIDBrainCloud = String.Empty;

	[SerializeField] private int m_highscoreCampaignMode;
	[SerializeField] private int m_highscoreSurvivalMode;

	[SerializeField] public string GameCenterID = String.Empty;
	
	public Dictionary<string, string> SocialIdentities;

	/// <summary>
	/// There is one time per egg level; GetSaveGameEggTime selects among them by the egg's
	/// BrainCloudKey.
	/// </summary>
	[SerializeField] public DateTime EggLvl1Time;
	[SerializeField] public DateTime EggLvl2Time;
	[SerializeField] public DateTime EggLvl3Time;
	[SerializeField] public DateTime EggLvl4Time;
	[SerializeField] public DateTime EggLvl5Time;	
	[SerializeField] public DateTime EggLvl6Time;	
	[SerializeField] public DateTime EggLvl7Time;	

	[SerializeField] public GameMode LastPlayedGameMode;
	
	[SerializeField] private bool _hasBeenInPitstop;
	[SerializeField] private bool _bezerkUnlocked;
	[SerializeField] private bool _bombsUnlocked;
	[SerializeField] private bool _shieldUnlocked;
	[SerializeField] private bool _bezerkTutorialShown;
	[SerializeField] private bool _bombTutorialShown;
	[SerializeField] private bool _shieldTutorialShown;
	
	public int GoldPurchased;
	public int TotalAdsWatched;
	public int TotalGoldEarned;
	
	public int CurrentPickedUpTombstones = 0;
	public int CurrentPistops = 0;
	public int CurrentReviveDecisions = 0;
	
	public int CurrentRunEyes = -1;
	public float CurrentRunDamage = -1;
	public float CurrentRunMultiplier = -1;
	public int CurrentRunDuration = -1;
	public System.Guid CurrentRunID = System.Guid.Empty;

	[SerializeField] private int currentTier;
	public int CurrentTip = 0;
	public bool HasHealedInShop = false;
	public bool HasBoughtTempItem = false;
	public bool HasReplacedTempItem = false;
	public bool RareItemsHasCrownsShown = false;
	public bool IntroductionToRandomShopSelectionShown = false;
	public bool IntroTokenAwarded = false;
	public bool FirstEggHammerMatchShown = false;
	public bool HasWatchedIntro = false;
	public bool HasGottenEndlessWarning = false;

	public int TombstonesPickedUp = 0;
	


	/// <summary>
	/// These are the outcomes recorded in eggSpawnHistory.
	/// </summary>
	public enum EggSpawnType{
		Egg,
		Hammer,
		NoSpawn,
		ReviveToken
	}


	public List<EggSpawnType> eggSpawnHistory = new List<EggSpawnType>();

	public bool HasGottenRateRequest = false;
	public bool HasGottenFacebookRequest = false;
	public bool HasGottenXBOXRequest = false;

	/// <summary>
	/// Both start at -1, which Upgrade replaces with the current mode's highscore.
	/// </summary>
	[SerializeField] public int m_lastCampaignLeaderboardScore = -1;
	[SerializeField] public int m_lastSurvivalLeaderboardScore = -1;

	[SerializeField] private int _version;
	public int Version { get { return _version; } }

	public ActiveChallengeData activeChallenge;

	public string activeTemporaryItem;
	public int ProceduralKillWithoutDamageChallengeCount = 0;
	public int ProceduralTakeDamageChallengeCount = 0;
	public int ProceduralGainMultiplierChallengeCount = 0;
	public string VaultData;

	public Guid CoinDoubleLastGivenRun;
	public DateTime CoinDoublerLastGiven { get; set; }

	public List<string> completedChallenges = new List<string>();
	
	public DateTime LastTimePlaying = DateTime.MinValue;
	public DateTime LastServerTimeWelcomeBonus = DateTime.MinValue;
	public int daysPlayedInARow = 0;
	
	public ActiveVanityItemData activeVanityItems = new ActiveVanityItemData();

	public bool ToasNotificationsEnabled = true;
	
	/// <summary>
	/// Reads and writes the field for the session's current mode, and every mode other than
	/// Campaign uses the survival field; SetHighscore and GetHighscore take the mode explicitly
	/// instead.
	/// </summary>
	public int Highscore
	{
		get 
		{ 
			if(MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign)
			{
				return m_highscoreCampaignMode;
			}
			else 
			{
				return m_highscoreSurvivalMode;
			}
		}
		set
		{
			Debug.Log("HigscoreUpdated: "+value);
			if(MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign)
			{
				m_highscoreCampaignMode = value;
			}
			else 
			{
				m_highscoreSurvivalMode = value;
			}
		}
	}
	
	/// <summary>
	/// Keys "EggLvl1" to "EggLvl7" map to the seven time fields; any other key gives
	/// DateTime.MinValue.
	/// </summary>
	public DateTime GetSaveGameEggTime(ItemTypeEgg egg)
	{
		DateTime time;
		switch(egg.BrainCloudKey)
		{
		case "EggLvl1": time = EggLvl1Time; break;
		case "EggLvl2": time = EggLvl2Time; break;
		case "EggLvl3": time = EggLvl3Time; break;
		case "EggLvl4": time = EggLvl4Time; break;
		case "EggLvl5": time = EggLvl5Time; break;
		case "EggLvl6": time = EggLvl6Time; break;
		case "EggLvl7": time = EggLvl7Time; break;
		default: 		time = DateTime.MinValue;break;
		}
		return time;
	}
	
	/// <summary>
	/// Compares serverTime with the stored time for this egg, and only when they differ asks
	/// EggsAndHammers to reschedule that egg's notification; none of the egg time fields is written
	/// here.
	/// </summary>
	public void SetSaveGameEggTime(ItemTypeEgg egg, DateTime serverTime)
	{
		var exsistingEggTime = GetSaveGameEggTime(egg);
		
		if(exsistingEggTime != serverTime)
		{
			MonoSingleton<EggsAndHammers>.Instance.RescheduleEggHammerNotification(egg, serverTime);
		}

	}
	
	/// <summary>
	/// Writes the highscore and the last leaderboard score together, so both match for that mode
	/// afterwards.
	/// </summary>
	public void SetHighscore(GameMode gameMode, int score){
		if(gameMode == GameMode.Campaign)
		{
			m_highscoreCampaignMode = score;
			m_lastCampaignLeaderboardScore = score;
		}
		else 
		{
			m_highscoreSurvivalMode = score;
			m_lastSurvivalLeaderboardScore = score;
		}
	}
	
	public int GetHighscore(GameMode gameMode){
		if(gameMode == GameMode.Campaign)
		{
			return m_highscoreCampaignMode;
		}
		else 
		{
			return m_highscoreSurvivalMode;
		}
	}
	
	/// <summary>
	/// Like Highscore, this chooses its field by the session's current game mode.
	/// </summary>
	public int LastLeaderboardScore
	{
		get
		{
			if(MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign)
			{
				return m_lastCampaignLeaderboardScore;
			}
			else 
			{
				return m_lastSurvivalLeaderboardScore;
			}			
		}
		
		set
		{
			if(MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign)
			{
				m_lastCampaignLeaderboardScore = value;
			}
			else 
			{
				m_lastSurvivalLeaderboardScore = value;
			}
		}
	}
	
	public bool HasBeenInPitstop{
		get{
			// Kiosk mode only changes what the getter reports; the stored flag is untouched and
			// comes back once kiosk mode is off.
			if(Core.ConfigurationOverride.KioskMode)
				return true;
			return _hasBeenInPitstop;
		}
		set{
			_hasBeenInPitstop = value;
		}
	}
	
	public bool BezerkUnlocked{
		get{
			if(Core.ConfigurationOverride.KioskMode)
				return true;
			return _bezerkUnlocked;
		}
		set{
			_bezerkUnlocked = value;
		}
	}

	public bool BombsUnlocked{
		get{
			if(Core.ConfigurationOverride.KioskMode)
				return true;
			return _bombsUnlocked;
		}
		set{
			_bombsUnlocked = value;
		}
	}

	public bool ShieldUnlocked{
		get{
			if(Core.ConfigurationOverride.KioskMode)
				return true;
			return _shieldUnlocked;
		}
		set{
			_shieldUnlocked = value;
		}
	}

	public bool BezerkTutorialShown{
		get{
			if(Core.ConfigurationOverride.KioskMode)
				return true;
			return _bezerkTutorialShown;
		}
		set{
			_bezerkTutorialShown = value;
		}
	}

	public bool BombTutorialShown{
		get{
			if(Core.ConfigurationOverride.KioskMode)
				return true;
			return _bombTutorialShown;
		}
		set{
			_bombTutorialShown = value;
		}
	}

	public bool ShieldTutorialShown{
		get{
			if(Core.ConfigurationOverride.KioskMode)
				return true;
			return _shieldTutorialShown;
		}
		set{
			_shieldTutorialShown = value;
		}
	}
	
	/// <summary>
	/// Builds newline-separated label-and-value lines; the final label has no space before the ID.
	/// </summary>
	public string GetCurrentRunString(){
		string CurrentRunString = "\n CurrentRunEyes " +CurrentRunEyes +
		"\n CurrentRunDamage " +CurrentRunDamage +
			"\n CurrentRunMultiplier " +CurrentRunMultiplier +
			"\n CurrentRunDuration " +CurrentRunDuration +
			"\n CurrentPickedUpTombstones " + CurrentPickedUpTombstones +
			"\n CurrentRunID " +CurrentRunID +
			"\n CurrentPistops "+CurrentPistops +
			"\n CurrentReviveDecisions "+CurrentReviveDecisions +
			"\n CurrentRunPlayerID"+GameCenterID;
		
		return CurrentRunString;
	}
	
	/// <summary>
	/// Kept in PlayerPrefs as 1 or 0 under "MusicOn" (SoundOn uses "SFXOn"); a missing key reads as
	/// on.
	/// </summary>
	[JsonIgnore]
	public bool MusicOn{
		get{
			return PlayerPrefs.GetInt("MusicOn", 1) == 1;
		}
		set{
			PlayerPrefs.SetInt("MusicOn", value?1:0);
		}
	}
	[JsonIgnore]
	public bool SoundOn{
		get{
			return PlayerPrefs.GetInt("SFXOn", 1) == 1;
		}
		set{
			PlayerPrefs.SetInt("SFXOn", value?1:0);
		}
	}

	/// <summary>
	/// -1 means unset, and the getter then adopts HighestTierReached and stores it. Setting a
	/// higher tier raises the highest: with highest 3, setting 5 makes both 5, while setting 2
	/// leaves the highest at 3.
	/// </summary>
	[SerializeField] private int activeTier = -1;
	public int ActiveTier {
		get {
			if (activeTier == -1)
				activeTier = HighestTierReached;

			return activeTier;
		}
		set {
			activeTier = value;
			if (activeTier > HighestTierReached)
				HighestTierReached = activeTier;
		}
	}

	/// <summary>
	/// Backed by currentTier and serialized under that JSON name.
	/// </summary>
	[JsonName("currentTier")]
	public int HighestTierReached {
		get { return currentTier; }
		set { currentTier = value; }
	}

	public PlayerStats PlayerStats = new PlayerStats();

	/// <summary>
	/// The dictionary is created on first use and keyed by network name; the first id for a network
	/// is kept and later ids are ignored.
	/// </summary>
	public void AddSocialIdentity(Person me) {
		if (SocialIdentities == null)
			SocialIdentities = new Dictionary<string, string>();

		if (!SocialIdentities.ContainsKey(me.Network.ToString()))
			SocialIdentities.Add(me.Network.ToString(), me.Id);
	}

	/// <summary>
	/// True only when the id stored for this person's network equals the person's id.
	/// </summary>
	public bool HasSocialIdentity(Person me) {
		if (SocialIdentities == null)
			return false;

		if (SocialIdentities.ContainsKey(me.Network.ToString()))
			return SocialIdentities[me.Network.ToString()] == me.Id;
		else
			return false;
	}

	public bool SocialIdentityMismatch(Person person) {
		return false;
	}

	public void Upgrade() {
		if (ActiveTier == -1)
			ActiveTier = currentTier;

		// Only the current mode's score is filled in; the other mode's score stays at -1.
		if (LastLeaderboardScore == -1)
			LastLeaderboardScore = Highscore;
	}

	public Dictionary<string, PlatformSaveData> PlatformData = new Dictionary<string, PlatformSaveData>();

	/// <summary>
	/// Keyed by the Application.platform name, with an entry created on first request, so each
	/// platform keeps its own settings.
	/// </summary>
	public PlatformSaveData GetPlatformSaveData()
	{
		if (!PlatformData.ContainsKey(Application.platform.ToString()))
			PlatformData[Application.platform.ToString()] = new PlatformSaveData();

		return PlatformData[Application.platform.ToString()];
	}

	/// <summary>
	/// DateTime.MinValue is earlier than any real time.
	/// </summary>
	public DateTime AdsDisabledUntil = DateTime.MinValue;
	public DateTime LastWatchedAd = DateTime.MinValue;

	public int LastNewInGameTextHash = -1;
}

/// <summary>
/// Per-platform settings stored in SaveGame.PlatformData.
/// </summary>
[Serializable]
public class PlatformSaveData
{
	public bool MusicOn;
	public bool SoundOn;
	public bool HasShownCrossPromotion = false;
}



/// <summary>
/// Challenge id and progress count, which default to an empty id and 0.
/// </summary>
[System.Serializable]
public class ActiveChallengeData {
	public string challengeID = String.Empty;
	public int progress = 0;
}
