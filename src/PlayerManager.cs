/*
 * Holds the player's persistent state (name, gold, gems, relics, progress, prestige, dates, play
 * time), serves it to other managers as a singleton, and round-trips it through JSON save data.
 * Each currency has a real value and a display value. Add methods change the real value, and
 * separate display calls move the shown value toward it, clamped so it never exceeds the real
 * balance, then fire a callback for listeners. Progress counts single steps, and derived
 * properties group them in blocks of ten per stage. Fairies are kept in an array and are unlocked,
 * looked up and moved by type.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using DG.Tweening;

public class PlayerManager : ManagerBase<PlayerManager>, ISaveGameDataHandler
{
	public Player m_player;
	public PlayerFairy[] m_playerFairyList;

	public QueenContainer queenContainer;

	/// <summary>
	/// Calls queenContainer.Init when no current hive exists, so callers can read the hive before
	/// StartManager has run.
	/// </summary>
	public QueenHive m_queenHive
	{
		get
		{
			if (queenContainer.currentQueenHive == null)
			{
				queenContainer.Init();
			}
			return queenContainer.currentQueenHive;
		}
	}
	public DateTime m_lastLoginDate;
	public string m_name;
	public ObscuredBigNumber m_gold;
	public ObscuredBigNumber m_displayGold;
	public ObscuredBigNumber m_uncollectedOfflineGold;
	public ObscuredInt m_gem;
	public ObscuredInt m_displayGem;
	public ObscuredInt m_relic;
	public ObscuredInt m_displayRelic;
	public ObscuredInt m_prestigeLevel;
	/// <summary>
	/// One-based: prestige level 0 reads as world 1.
	/// </summary>
	public int WorldLevel
	{
		get { return m_prestigeLevel + 1; }
	}
	public ObscuredInt m_progress;
	public int Stage
	{
		get { return CalculationSystem.GetLevelFromProgress(m_progress); }
	}
	public ObscuredInt m_prestigeRewardLevel;
	public ObscuredBool m_rateMe;
	public bool m_bossFight;
	public bool m_fightingBoss;
	public bool m_checkOfflineGold;

	/// <summary>
	/// Static and shared for the session; the shown code only ever sets it to true, and loading can
	/// raise it but not clear it.
	/// </summary>
	public static bool IsCheater = false;

	[HideInInspector]
	public DateTime m_gameStartTime;
	public DateTime m_lastWatchCPDate;
	public DateTime m_lastWatchAdInterstitial;

	public TimeSpan m_totalPlayTime;

	/// <summary>
	/// Registers under the save key so the save system can route data here, trims the name, and
	/// starts the timer that GetSaveGameData folds into total play time.
	/// </summary>
	protected override void InitManager()
	{
		SaveSystem.RegisterSaveKey("PLAYER_KEY", Instance);
		CheckNameLimit();
		m_gameStartTime = TimeManager.Instance.ServerUtcTime;
	}

	protected override void StartManager()
	{
		queenContainer.Init();
	}

	/// <summary>
	/// Remove(12) drops everything from index 12 on, so a 15-character name keeps its first 12
	/// characters.
	/// </summary>
	private void CheckNameLimit()
	{
		if (m_name.Length > 12)
		{
			Debug.LogWarning("[PLAYER_MANAGER] Name above 12 characters");
			m_name = m_name.Remove(12);
		}
	}

	/// <summary>
	/// Returns the shortfall: a cost of 50 with 30 gems gives 20, and an affordable cost gives 0.
	/// </summary>
	public int GetGemNeeded(int cost)
	{
		if (cost > Instance.m_gem)
			return cost - Instance.m_gem;
		else
			return 0;
	}

	/// <summary>
	/// Each wrapper below invokes its callback only when something has subscribed.
	/// </summary>
	public Callback m_goldObtained, m_gemObtained, m_relicObtained, m_isProgress, m_isProgressStage, m_renamePlayer;

	public void GoldObtained()
	{
		if (m_goldObtained != null)
		{
			m_goldObtained();
		}
	}

	public void GemObtained()
	{
		if (m_gemObtained != null)
		{
			m_gemObtained();
		}
	}

	public void RelicObtained()
	{
		if (m_relicObtained != null)
		{
			m_relicObtained();
		}
	}

	public void IsProgress()
	{
		if (m_isProgress != null)
		{
			m_isProgress();
		}
	}

	public void IsProgressStage()
	{
		if (m_isProgressStage != null)
		{
			m_isProgressStage();
		}
	}

	#region PLAYER RENAME HANDLER
	public void RenamePlayer()
	{
		if (m_renamePlayer != null)
		{
			m_renamePlayer();
		}
	}

	public void RegisterName(string name)
	{
		m_name = name;
		RenamePlayer();
	}
	#endregion


	/// <summary>
	/// Skips entries already unlocked; the loop runs to the end, so every locked fairy of the
	/// matching type is unlocked and spawned at the player's position.
	/// </summary>
	public void UnlockFairy(CREATURE_TYPE type)
	{
		for (int i = 0 ; i < m_playerFairyList.Length ; i++)
		{
			if (m_playerFairyList[i].m_fairyUnlock)
				continue;

			if (m_playerFairyList[i].m_type == type)
			{
				m_playerFairyList[i].m_fairyUnlock = true;
				m_playerFairyList[i].Spawn(m_player.transform.position);
			}
		}
	}

	public int GetFairyUnlockCount()
	{
		int result = 0;

		for (int i = 0 ; i < m_playerFairyList.Length ; i++)
		{
			if (m_playerFairyList[i].m_fairyUnlock)
			{
				result += 1;
			}
		}

		return result;
	}

	/// <summary>
	/// Returns the first fairy of the type, or null when none matches.
	/// </summary>
	public PlayerFairy GetFairy(CREATURE_TYPE type)
	{
		for (int i = 0 ; i < m_playerFairyList.Length ; i++)
		{
			if (type == m_playerFairyList[i].m_type)
			{
				return m_playerFairyList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns Vector3.zero when no fairy matches, which callers cannot tell apart from a fairy
	/// standing at the origin.
	/// </summary>
	public Vector3 GetFairyPos(CREATURE_TYPE type)
	{
		for (int i = 0 ; i < m_playerFairyList.Length ; i++)
		{
			if (type == m_playerFairyList[i].m_type)
			{
				return m_playerFairyList[i].transform.position;
			}
		}

		return Vector3.zero;
	}

	/// <summary>
	/// Adds to the shown value, floors it at zero, rounds it, then caps it at the real balance:
	/// gold 100, display 90, amount 25 gives 115, which is capped to 100. GoldObtained fires even
	/// if nothing changed.
	/// </summary>
	public void AddDisplayGold(BigNumber amount)
	{
		// The real balance is the upper bound for the display value.
		BigNumber realGold = m_gold;
		BigNumber currentDisplayGold = m_displayGold;
		currentDisplayGold += amount;

		if (currentDisplayGold < 0)
		{
			currentDisplayGold = 0;
		}

		m_displayGold = BigNumber.Round(currentDisplayGold);

		if (currentDisplayGold > realGold)
		{
			m_displayGold = m_gold;
		}

		GoldObtained();
	}

	/// <summary>
	/// Only positive amounts count toward the accumulated statistic. The result is floored at zero
	/// and rounded. With matchDisplayGold the display moves by the same amount, capped by the new
	/// real balance, rather than being copied.
	/// </summary>
	public void AddGold(BigNumber amount, bool matchDisplayGold = false)
	{
		if (amount > 0)
			ManagerBase<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedStarDust, amount.ToDouble());
		BigNumber gold = m_gold;
		gold += amount;

		if (gold < 0)
		{
			gold = 0;
		}

		m_gold = BigNumber.Round(gold);

		if (matchDisplayGold)
		{
			AddDisplayGold(amount);
		}
	}

	/// <summary>
	/// The checked sum turns any overflow into int.MaxValue instead of wrapping; finally writes the
	/// result back, and a negative total is floored at zero.
	/// </summary>
	public void AddRelic(int relic, bool matchDisplayRelic = false)
	{
		int relicTemp = 0;
		try
		{
			relicTemp = checked(m_relic + relic);
		}
		catch(System.OverflowException e)
		{
			relicTemp = int.MaxValue;
		}
		finally
		{
			relic = relicTemp;
		}
        if (relic < 0)
		{
			relic = 0;
		}

		m_relic = relic;

		if (matchDisplayRelic)
		{
			m_displayRelic = m_relic;
			RelicObtained();
		}
	}

	/// <summary>
	/// Clamped to the range from zero to the real relic count: relic 40, display 35, amount 10
	/// gives 45, which is capped to 40.
	/// </summary>
	public void AddDisplayRelic(int amount)
	{
		m_displayRelic += amount;
		if (m_displayRelic < 0)
		{
			m_displayRelic = 0;
		}
		if (m_displayRelic > m_relic)
		{
			m_displayRelic = m_relic;
		}
		RelicObtained();
	}

	/// <summary>
	/// Animates the relic icon only when the real count is above the shown one (a gain); when the
	/// two are equal nothing happens and no callback fires.
	/// </summary>
	public void MatchDisplayRelic()
	{
		if (m_relic != m_displayRelic)
		{
			if (m_relic > m_displayRelic)
				ManagerBase<StageManagerUI>.Instance.m_menuUI.m_relicPanel.AnimateIcon();
			m_displayRelic = m_relic;
			RelicObtained();
		}
	}

	public void AddGems(int gem, bool matchDisplayGem = false)
	{
		int gemTemp = 0;
		try
		{
			gemTemp = checked(m_gem + gem);
		}
		catch(System.OverflowException e)
		{
			gemTemp = int.MaxValue;
		}
		finally
		{
			gem = gemTemp;
		}

		if (gem < 0)
		{
			gem = 0;
		}

		m_gem = gem;

		if (matchDisplayGem)
		{
			m_displayGem = m_gem;
			GemObtained();
		}
	}

	/// <summary>
	/// Same saturating sum as AddGems but on the display value, then clamped between zero and the
	/// real gem count.
	/// </summary>
	public void AddDisplayGems(int gem, bool matchDisplayGem = false)
	{
		int gemTemp = 0;
		try
		{
			gemTemp = checked(m_displayGem + gem);
		}
		catch(System.OverflowException e)
		{
			gemTemp = int.MaxValue;
		}
		finally
		{
			gem = gemTemp;
		}

		if (gem < 0)
		{
			gem = 0;
		}

		m_displayGem = gem;

		if (m_displayGem < 0)
		{
			m_displayGem = 0;
		}
		else if (m_displayGem > m_gem)
		{
			m_displayGem = m_gem;
		}

		GemObtained();
	}

	public void MatchDisplayGem()
	{
		if (m_gem != m_displayGem)
		{
			m_displayGem = m_gem;
			GemObtained();
		}
	}
	
	/// <summary>
	/// Starts one block below the prestige stage: a prestige stage of 5 gives 50, so progress
	/// becomes 41; stage 0 gives -9, which is raised to 1. Starting gold is set only when a
	/// prestige start is configured, otherwise it is zero, and display gold is synced to it.
	/// </summary>
	public void AdjustStartingLevel()
	{
		//Get the prestige stage by 10
		int prestigeStage = GetPrestigeStage() * 10;

        m_progress = (1 + prestigeStage) - 10;

        if (m_progress < 1)
		{
			m_progress = 1;
		}

        if (ManagerBase<GlobalStatsManager>.Instance.m_prestigeStartProgress > 0)
        {
            BigNumber gold = CalculationSystem.CalculateMonsterGold(
                    CalculationSystem.GetLevelFromProgress(prestigeStage), MONSTER_TYPE.Normal) 
                    * FormulaSettings.Instance.m_monsterGoldVars.m_prestigeMultiplier;

            m_gold = gold;
        }
        else
        {
            m_gold = ObscuredBigNumber.ZERO;
        }
		m_displayGold = m_gold;
        m_bossFight = false;
        m_fightingBoss = false;
	}

	/// <summary>
	/// The start setting is read as parts per thousand: a value of 500 gives 0.5, so a prestige
	/// stage of 30 becomes 15. A value of zero or below gives stage 0.
	/// </summary>
	public int GetPrestigeStage()
	{
        int stage = CalculationSystem.GetLevelFromProgress(ManagerBase<PrestigeManager>.Instance.prestigeProgress);

		if (ManagerBase<GlobalStatsManager>.Instance.m_prestigeStartProgress > 0)
		{
			float percentage = ManagerBase<GlobalStatsManager>.Instance.m_prestigeStartProgress / 1000.0f;
			stage = Mathf.FloorToInt(stage * percentage);
		}
		else
		{
			stage = 0;
		}

		return stage;
	}

	/// <summary>
	/// Re-enables every fairy, drops pending offline gold, bumps the prestige level and clears the
	/// boss flags; progress and gold are left for AdjustStartingLevel to set.
	/// </summary>
	public void PrestigeReset()
	{
		for (int i = 0 ; i < m_playerFairyList.Length ; i++)
		{
			m_playerFairyList[i].m_isDisable = false;
		}

		m_uncollectedOfflineGold = BigNumber.ZERO;

		m_prestigeLevel++;
		m_displayGold = m_gold;
		m_bossFight = false;
		m_fightingBoss = false;
	}

    /// <summary>
    /// Setting the flag lets the next save advance the last login date. Gold is only earned after
    /// more than 120 seconds away, using DPS recalculated first, and is added only when it reaches
    /// at least one. The return value also counts gold left pending from earlier checks.
    /// </summary>
    public bool CheckOfflineGold()
    {
        m_checkOfflineGold = true;

        TimeSpan timeAway = TimeManager.Instance.ServerUtcTime - m_lastLoginDate;
        double secondsAway = timeAway.TotalSeconds;

        if (secondsAway > 120) //@NOTE: In seconds
        {
            ManagerBase<CreatureManager>.Instance.RecalculateTotalDPS();

            BigNumber gold = CalculationSystem.CalculateOfflineGold(m_progress,
                ManagerBase<CreatureManager>.Instance.m_totalAutoCreatureDPS, secondsAway);

            if (gold >= BigNumber.ONE)
            {
                m_uncollectedOfflineGold += BigNumber.Round(gold);
            }
        }

        if (m_uncollectedOfflineGold > BigNumber.ZERO)
        {
            return true;
        }

        return false;
    }

    public void MoveFairiesIntoPrestigePosition()
	{
		for (int i = 0 ; i < m_playerFairyList.Length ; i++)
		{
			m_playerFairyList[i].transform.SetLocalPositionZ(-190);
		}
	}

	public void MoveFairiesIntoNormalPosition()
	{
		for (int i = 0 ; i < m_playerFairyList.Length ; i++)
		{
			m_playerFairyList[i].transform.SetLocalPositionZ(-23);
		}
	}

	public void ActivateWings(bool flag)
	{
		for (int i = 0 ; i < m_playerFairyList.Length ; i++)
		{
			m_playerFairyList[i].ActivateFairyWings(flag);
		}
	}

	public static void AddCheatAttempt(string attemptStr)
	{
		IsCheater = true;
	}

	/// <summary>
	/// Position within the current block of ten, from 1 to 10: progress 23 gives 23 - 20 = 3, and
	/// progress 30 gives 30 - 20 = 10.
	/// </summary>
	public int GetProgressCount
	{
		get { return m_progress - (((int)m_progress - 1) / 10) * 10; }
	}
	public int GetMaxProgress
	{
		get { return 10 - ManagerBase<GlobalStatsManager>.Instance.m_progressDistanceReduced; }
	}

	public int StageCleared
	{
		// Rounds up, so progress 21 through 30 all give 3.
		get { return Mathf.CeilToInt((int)m_progress / 10.0f); }
	}

	public bool TrapInLimbo
	{
		// True while a boss fight is pending but not being fought.
		get { return m_bossFight && !m_fightingBoss; }
	}

    /// <summary>
    /// Dates are set to the current server time, so a new player earns no offline gold on the first
    /// check.
    /// </summary>
    public void LoadDefaultData()
	{
		m_name = Language.Get("ui_tutorial_player_name", "Game");
		m_progress = 1;
		m_gold = BigNumber.ZERO;
		m_displayGold = BigNumber.ZERO;
		m_gem = 0;
		m_relic = 0;
		m_prestigeLevel = 0;
		m_prestigeRewardLevel = 0;
		m_bossFight = false;
		m_lastLoginDate = TimeManager.Instance.ServerUtcTime;
		m_uncollectedOfflineGold = BigNumber.ZERO;
		m_gameStartTime = TimeManager.Instance.ServerUtcTime;
		m_totalPlayTime = new TimeSpan();
		m_rateMe = false;
		m_lastWatchCPDate = TimeManager.Instance.ServerUtcTime;
		m_lastWatchAdInterstitial = TimeManager.Instance.ServerUtcTime;
	}

	/// <summary>
	/// Display values are not saved; loading rebuilds them from the real values.
	/// </summary>
	public string GetSaveGameData()
	{
		PlayerManagerSaveData saveData = new PlayerManagerSaveData();

		saveData.m_name = m_name;
		saveData.m_gold = m_gold;
		saveData.m_gem = m_gem;
		saveData.m_relic = m_relic;
		saveData.m_prestigeLevel = m_prestigeLevel;
		saveData.m_prestigeRewardLevel = m_prestigeRewardLevel;
		saveData.m_progress = m_progress;
		saveData.m_bossFight = m_bossFight;
		saveData.m_fightingBoss = m_fightingBoss;
		saveData.m_uncollectedOfflineGold = m_uncollectedOfflineGold;

        saveData.m_lastWatchCPDate = m_lastWatchCPDate;
        saveData.m_lastWatchADInterstitialDate = m_lastWatchAdInterstitial;

		// Adds the time since the last save or since init, then restarts the timer, so each
		// interval is counted once across repeated saves.
		m_totalPlayTime += TimeManager.Instance.ServerUtcTime - m_gameStartTime;
		saveData.m_totalPlayTime = m_totalPlayTime;
		m_gameStartTime = TimeManager.Instance.ServerUtcTime;

		saveData.m_cheat = IsCheater;

		saveData.m_rateMe = m_rateMe;

		saveData.m_pass = false;

		// Last login only moves forward after offline gold has been checked this session;
		// otherwise the saved date keeps the loaded one and the away time since the real last
		// login stays counted on the next load.
		if (m_checkOfflineGold) 
		{
			m_lastLoginDate = TimeManager.Instance.ServerUtcTime;
		}
		saveData.m_lastLoginDate = m_lastLoginDate;

		saveData.Timestamp = TimeManager.Instance.ServerUtcTime;

		return JsonConvert.SerializeObject(saveData);
	}

	public void LoadSaveGameData(int versionNumber, string dataString)
	{
		Debug.Log("PLAYER MANAGER LOAD SAVE GAME DATA!");

		PlayerManagerSaveData loadData = JsonConvert.DeserializeObject<PlayerManagerSaveData>(dataString);

		// Runs before the fields are copied, so any bonus gems it adds to loadData reach both
		// m_gem and m_displayGem.
		if (versionNumber <= 20)
		{
			CheckQuestMissionEntry(loadData);
		}

		m_name = loadData.m_name;
		m_gold = loadData.m_gold;
		m_displayGold = m_gold;
		m_gem = loadData.m_gem;
		m_displayGem = loadData.m_gem;
		m_relic = loadData.m_relic;
		m_displayRelic = loadData.m_relic;
		m_prestigeLevel = loadData.m_prestigeLevel;
		m_prestigeRewardLevel = loadData.m_prestigeRewardLevel;
		m_progress = loadData.m_progress;
		m_bossFight = loadData.m_bossFight;
		m_fightingBoss = loadData.m_fightingBoss;
		m_lastLoginDate = loadData.m_lastLoginDate;
		m_uncollectedOfflineGold = loadData.m_uncollectedOfflineGold;
		m_totalPlayTime = loadData.m_totalPlayTime;
		m_rateMe = loadData.m_rateMe;

		if (!IsCheater)
			IsCheater = loadData.m_cheat;
        m_lastWatchCPDate = loadData.m_lastWatchCPDate;
        m_lastWatchAdInterstitial = loadData.m_lastWatchADInterstitialDate;

		// Saves older than version 5 start play time from zero.
		if (versionNumber < 5)
		{
			m_totalPlayTime = new TimeSpan();
		}
	}

	/// <summary>
	/// Adds 180 gems to the loaded data when progress is above 91 and the gift data shows a
	/// pre-register claim. Missing gift data means no bonus.
	/// </summary>
	private void CheckQuestMissionEntry(PlayerManagerSaveData loadData)
	{
		Debug.Log("[PLAYER_MANAGER] Handling existing player for quest feature...");

		GiftManagerSaveData giftData = SaveSystem.GetGiftManagerSaveData();

		int playerProgress = loadData.m_progress;

		bool preRegisterClaim = false;

		if (giftData != null) {
			preRegisterClaim = giftData.m_preRegisterClaim;
		}

		if (playerProgress > 91 && preRegisterClaim) {
			loadData.m_gem += 180;
		}
	}

	/// <summary>
	/// Deserializes only and does not apply the data to this manager.
	/// </summary>
	public static PlayerManagerSaveData ParseSaveData(int versionNumber, string dataString)
	{
		return JsonConvert.DeserializeObject<PlayerManagerSaveData>(dataString);
	}
}
