/*
 * Runs the rebirth ("prestige") cycle. InitiatePrestige records the relic gain and progress,
 * resets the other managers' stats and clears the rolled bonuses, then saves and shows the
 * overlay. CompletePrestige later reloads those managers, pays the relics and saves again. Between
 * the two, the overlay rolls a random bonus per slot with AssigNewPrestigeBonus, prices rerolls
 * with GetRerollCost and IncreaseRerollCounter, and opens slots 2 and 3 with UnlockSlot. Rolled
 * bonuses live in a dictionary keyed by slot index; their amounts go into GlobalStatsManager as
 * they are rolled, and StartManager applies them again. The save handler writes this state as JSON
 * and moves older slot keys on load.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using CodeStage.AntiCheat.ObscuredTypes;


using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using Action = System.Action;
using Exception = System.Exception;
using Newtonsoft.Json;

public class PrestigeManager : ManagerBase<PrestigeManager>, ISaveGameDataHandler
{
    /// <summary>
    /// Holds the reroll cost lists, tier chance lists, per-tier bonus lists, unlock costs and tier
    /// colours that the methods below read.
    /// </summary>
    public PrestigeSettings prestigeSettings;

    /// <summary>
    /// Reroll counters index into the cost lists: first for slot 1 (tier1RerollCost), second for
    /// slot 2 (tier2RerollCost), third for slot 3 (tier3RerollCost) and extra for slot 0 (also
    /// tier2RerollCost). CompletePrestige sets all of them back to 0.
    /// </summary>
    private int _firstRerollCounter;

    private int _secondRerollCounter;

    private int _thirdRerollCounter;

    private int _extraRerollCounter;
    /// <summary>
    /// ResetUnlockedSlot locks slots 2 and 3 again after each rebirth; UnlockSlot opens them.
    /// </summary>
    private bool _secondSlotUnlocked;
    private bool _thirdSlotUnlocked;
    /// <summary>
    /// True from InitiatePrestige until CompletePrestige, and saved, so a reload can restore a
    /// rebirth that is under way.
    /// </summary>
    private bool _isPrestiging;

    /// <summary>
    /// Relics that CompletePrestige pays. The amount is fixed at InitiatePrestige before stats are
    /// reset, and it is saved so a reload during the rebirth pays the same amount.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt
        m_totalRelicGain;

    public Callback m_prestigeStart;

    public Callback m_prestigeComplete;

    /// <summary>
    /// CompletePrestige sets this; nothing in this class clears it.
    /// </summary>
    [HideInInspector] public bool m_isRecentlyPrestiged;

    /// <summary>
    /// Player progress captured at InitiatePrestige, before ResetStats runs.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt
        _prestigeProgress;

    private DateTime _lastPrestigeTime;
    private bool _readyToRoll;
    /// <summary>
    /// Gates slot 0. Of the methods here, only UnpurchasePremiumIAP clears it.
    /// </summary>
    private bool _unlockedExtraPrestige;
    /// <summary>
    /// Maps a slot index to its rolled bonus. Slot 0 is the extra slot, 1 is always open, and 2 and
    /// 3 need unlocking. A missing key means that slot has not rolled yet.
    /// </summary>
    private Dictionary<int, PrestigeBonusData> _curPrestigeBonusDataList = new Dictionary<int, PrestigeBonusData>();

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt
        prestigeProgress
    {
        get { return _prestigeProgress; }
    }

    public DateTime lastPrestigeTime
    {
        get { return _lastPrestigeTime; }
    }

    public bool isPrestiging
    {
        get { return _isPrestiging; }
        private set { _isPrestiging = value; }
    }

    public bool readyToRoll
    {
        get { return _readyToRoll; }
    }

    public bool unlockedExtraPrestige
    {
        get { return _unlockedExtraPrestige; }
    }

    /// <summary>
    /// Clears the rolls and counters, then registers this manager under the prestige save key.
    /// </summary>
    protected override void InitManager()
    {
        _readyToRoll = false;
        ResetRerollCount();
        ClearAllCurrentPrestige();
        SaveSystem.RegisterSaveKey("PRESTIGE_BONUS_KEY", Instance);
    }

    protected override void StartManager()
    {
        // Applies each bonus already in the table to the global stats. LoadSaveGameData fills the
        // table without calling UpdateStats itself.
        foreach (KeyValuePair<int, PrestigeBonusData> item in _curPrestigeBonusDataList)
        {
            GlobalStatsManager.Instance.UpdateStats(item.Value.prestigeStatType, item.Value.buffAmount);
        }
    }

    public void PrestigeStart()
    {
        if (m_prestigeStart != null)
        {
            m_prestigeStart();
        }
    }

    public void PrestigeComplete()
    {
        if (m_prestigeComplete != null)
        {
            m_prestigeComplete();
        }
    }

    /// <summary>
    /// Progress, the auto-creature total level and the artifact count give the base amount. A
    /// reward-stage bonus is added once the current level reaches its stage, then the sum is scaled
    /// by the extra percentage from global stats and truncated. Example: a base of 180 plus 20
    /// extra is 200, and a 25 bonus gives (int)(200 * 1.25) = 250.
    /// </summary>
    public int GetTotalRelicGain()
    {
        int totalprogress = (int)PlayerManager.Instance.m_progress;

        int relicGain = CalculationSystem.CalculateTotalRelicsAmount(CreatureManager.Instance.GetAutoCreatureTotalLevels(), totalprogress, ArtifactManager.Instance.ArtifactsCount);

        if (Instance.IsCompletePrestigeRewardMission())
        {
            int extra = CalculationSystem.GetPrestigeRewardRelic((int)PlayerManager.Instance.m_prestigeRewardLevel);
            relicGain += extra;
        }

        relicGain = (int)(relicGain * (1f + GlobalStatsManager.Instance.m_prestigeBonusExtraAeroliteAfterLightUp / 100f));

        return relicGain;
    }

    /// <summary>
    /// The gain and the progress snapshot are taken before ResetStats calls the other managers'
    /// PrestigeReset. The reward level is raised only after GetTotalRelicGain has already counted
    /// this level's extra relics.
    /// </summary>
    public void InitiatePrestige()
    {
        _readyToRoll = false;
        m_totalRelicGain = GetTotalRelicGain();
        StatisticsManager.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedPrestiges, 1);
        StatisticsManager.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedAerolite, m_totalRelicGain);

        isPrestiging = true;

        if (IsCompletePrestigeRewardMission())
        {
            PlayerManager.Instance.m_prestigeRewardLevel++;
        }

        _prestigeProgress = PlayerManager.Instance.m_progress;

        ResetStats();

        // Clears the last cycle's bonuses so the overlay starts with empty slots. Their amounts
        // are not subtracted one by one here; GlobalStatsManager.PrestigeReset has already run
        // inside ResetStats.
        ClearAllCurrentPrestige();

        // The save holds isPrestiging as true plus the relic gain, so reloading while the overlay
        // is open resumes the rebirth.
        SaveSystem.SaveGame();

        StageManagerUI.Instance.DisplayPrestigeOverlay(show: true);

        PrestigeStart();
    }

    public void CompletePrestige()
    {
        // Reroll counters and slot locks reset here, so the next rebirth starts at the first cost
        // of each list with slots 2 and 3 locked.
        _readyToRoll = false;

        isPrestiging = false;
        m_isRecentlyPrestiged = true;

        ResetRerollCount();
        ResetUnlockedSlot();
        TutorialManager.Instance.m_introGuildLightSeed = true;

        ArtifactManager.Instance.ReloadArtifacts();

        PetManager.Instance.ReloadPetStats();

        OrbManager.Instance.ReloadOrb();

        AvatarManager.Instance.ReloadAvatarStats();

        PlayerManager.Instance.AdjustStartingLevel();

        StageManager.Instance.ResetGamePlayEnvironment();

        StaffManager.Instance.InitEquipStaff();

        StageManagerUI.Instance.m_playerSkilDetailUI.RefreshBuffPanel();

        StageManagerUI.Instance.ResetStageIndicator();

        // Pays the gain fixed at InitiatePrestige; it is not recalculated here.
        PlayerManager.Instance.AddRelic((int)PrestigeManager.Instance.m_totalRelicGain, false);

        // Reports how many slots currently hold a bonus.
        AvatarMissionManager.Instance.CheckProgress(
            DRESS_MISSION_TYPE.ReceiveBlessing, _curPrestigeBonusDataList.Count);

        AvatarMissionManager.Instance.CheckProgress(
            DRESS_MISSION_TYPE.LightupTimes, 1);

        AnalyticsManager.Instance.ReportLightUp();

        _lastPrestigeTime = TimeManager.Instance.ServerUtcTime;

        SaveSystem.SaveGame();
    }

    /// <summary>
    /// True once the level derived from current progress reaches the stage required for the current
    /// reward level. GetTotalRelicGain and InitiatePrestige both use this.
    /// </summary>
    public bool IsCompletePrestigeRewardMission()
    {
        int reqStage = CalculationSystem.GetPrestigeRewardStage((int)PlayerManager.Instance.m_prestigeRewardLevel);
        int currentLevel = CalculationSystem.GetLevelFromProgress(PlayerManager.Instance.m_progress);
        return currentLevel >= reqStage;
    }


    /// <summary>
    /// Returns the bonus objects in dictionary enumeration order, without their slot indexes.
    /// </summary>
    public PrestigeBonusData[] GetPrestigeBonusDataArray()
    {
        List<PrestigeBonusData> dataList = new List<PrestigeBonusData>();

        foreach (KeyValuePair<int, PrestigeBonusData> item in _curPrestigeBonusDataList)
        {
            dataList.Add(item.Value);
        }

        return dataList.ToArray();
    }

    public void DisplayLoadedPrestigeScene()
    {
        StageManagerUI.Instance.DisplayPrestigeOverlay(show: false);
    }

    /// <summary>
    /// Advances the counter for a slot, clamped to the last entry of its cost list so GetRerollCost
    /// stays inside the list. Example: with three costs the counter goes 0, 1, 2 and then stays at
    /// 2. Indexes outside 0 to 3 are ignored.
    /// </summary>
    public void IncreaseRerollCounter(int index)
    {
        if (index == 0)
        {
            _extraRerollCounter++;

            if (_extraRerollCounter >= prestigeSettings.tier2RerollCost.Count)
            {
                _extraRerollCounter = (prestigeSettings.tier2RerollCost.Count - 1);
            }
        }
        else if (index == 1)
        {
            _firstRerollCounter++;

            if (_firstRerollCounter >= prestigeSettings.tier1RerollCost.Count)
            {
                _firstRerollCounter = (prestigeSettings.tier1RerollCost.Count - 1);
            }
        }
        else if (index == 2)
        {
            _secondRerollCounter++;

            if (_secondRerollCounter >= prestigeSettings.tier2RerollCost.Count)
            {
                _secondRerollCounter = (prestigeSettings.tier2RerollCost.Count - 1);
            }
        }
        else if (index == 3)
        {
            _thirdRerollCounter++;

            if (_thirdRerollCounter >= prestigeSettings.tier3RerollCost.Count)
            {
                _thirdRerollCounter = (prestigeSettings.tier3RerollCost.Count - 1);
            }
        }
    }

    /// <summary>
    /// Slots 0 and 1 are free to open; slots 2 and 3 take their tier unlock cost; any other index
    /// costs 0.
    /// </summary>
    public int GetUnlockCost(int index)
    {
        if (index == 0 || index == 1)
        {
            return 0;
        }
        else if (index == 2)
        {
            return prestigeSettings.tier2UnlockCost;
        }
        else if (index == 3)
        {
            return prestigeSettings.tier3UnlockCost;
        }

        return 0;
    }

    /// <summary>
    /// Price of the next reroll for a slot, read at that slot's counter. Example: with costs [10,
    /// 20, 40] and counter 1 the price is 20; after two more IncreaseRerollCounter calls it stays
    /// at 40. Other indexes return 0.
    /// </summary>
    public int GetRerollCost(int index)
    {
        if (index == 0)
        {
            return prestigeSettings.tier2RerollCost[_extraRerollCounter];
        }
        else if (index == 1)
        {
            return prestigeSettings.tier1RerollCost[_firstRerollCounter];
        }
        else if (index == 2)
        {
            return prestigeSettings.tier2RerollCost[_secondRerollCounter];
        }
        else if(index == 3)
        {
            return prestigeSettings.tier3RerollCost[_thirdRerollCounter];
        }

        return 0;
    }

    //Reset all curr prestige array
    private void ClearAllCurrentPrestige()
    {
        _curPrestigeBonusDataList.Clear();
    }

    private void ResetRerollCount()
    {
        _firstRerollCounter = 0;
        _secondRerollCounter = 0;
        _thirdRerollCounter = 0;
        _extraRerollCounter = 0;
    }

    /// <summary>
    /// Shows the bonus already rolled for a slot when the overlay is reopened. Slot 0 shows nothing
    /// without the extra unlock, locked slots 2 and 3 show their lock panel instead, and an open slot
    /// without a bonus rolls one.
    /// </summary>
    public void GetOldPrestigeBonus(int index)
    {
        // Without the extra unlock, slot 0 is left untouched.
        if (index == 0 && !_unlockedExtraPrestige)
        {
            return;
        }

        if (index == 2 && !_secondSlotUnlocked)
        {
            StageManagerUI.Instance.m_prestigeOverlay.RevealLockedPanel(index);
        }
        else if (index == 3 && !_thirdSlotUnlocked)
        {
            StageManagerUI.Instance.m_prestigeOverlay.RevealLockedPanel(index);
        }
        else if (!_curPrestigeBonusDataList.ContainsKey(index))
        {
            // Saved before its roll: the extra slot bought in the rebirth (its purchase saves at once).
            AssigNewPrestigeBonus(index);
        }
        else
        {
            StageManagerUI.Instance.m_prestigeOverlay.RevealNewPrestigeBonus(index,
                _curPrestigeBonusDataList[index]);
        }
    }

    /// <summary>
    /// Rolls a tier for the slot, then a bonus from that tier, and gives it a random amount from
    /// minModifier to maxModifier inclusive. A new slot is added. An occupied slot first has its
    /// old amount taken off the global stats. A unique bonus is redrawn until no held bonus shares
    /// its stat type, and a reroll is also redrawn while it equals the slot's current bonus. The
    /// chosen tier is kept across redraws.
    /// </summary>
    public void AssigNewPrestigeBonus(int index)
    {
        int newTierIndex = GetRandomTier(index);

        PrestigeBonusData newPrestigeBonusData = RandomNewBonusFromTier(newTierIndex);

        PrestigeBonusData pb = new PrestigeBonusData(newPrestigeBonusData);

        if (!_curPrestigeBonusDataList.ContainsKey(index))
        {
            if (newPrestigeBonusData.isUnique && AlreadyHaveStatBuff(newPrestigeBonusData))
            {
                while (AlreadyHaveStatBuff(newPrestigeBonusData) && newPrestigeBonusData.isUnique)
                {
                    newPrestigeBonusData = RandomNewBonusFromTier(newTierIndex);
                }

                pb = new PrestigeBonusData(newPrestigeBonusData);
            }

            // Random.Range with int arguments excludes its maximum, so the + 1 makes maxModifier
            // reachable. Example: min 5 and max 10 give 5 to 10.
            pb.buffAmount = UnityEngine.Random.Range(pb.minModifier, pb.maxModifier + 1);

            GlobalStatsManager.Instance.UpdateStats(pb.prestigeStatType, pb.buffAmount);

            _curPrestigeBonusDataList.Add(index, pb);
        }
        else
        {
            PrestigeBonusData pbd = _curPrestigeBonusDataList[index];

            // Taking off the old amount first keeps rerolls from stacking. The old bonus stays in
            // the table during the redraw, so a unique bonus that shares its stat type is also
            // rejected.
            GlobalStatsManager.Instance.UpdateStats(pbd.prestigeStatType, -pbd.buffAmount);

            Debug.Log("New Bonus : " + newPrestigeBonusData.prestigeStatType);

            if (newPrestigeBonusData.isUnique && AlreadyHaveStatBuff(newPrestigeBonusData) || pbd.IsSameBonus(newPrestigeBonusData))
            {
                while (AlreadyHaveStatBuff(newPrestigeBonusData) && newPrestigeBonusData.isUnique || pbd.IsSameBonus(newPrestigeBonusData))
                {
                    newPrestigeBonusData = RandomNewBonusFromTier(newTierIndex);
                }

                pb = new PrestigeBonusData(newPrestigeBonusData);
            }

            pb.buffAmount = UnityEngine.Random.Range(pb.minModifier, pb.maxModifier + 1);

            GlobalStatsManager.Instance.UpdateStats(pb.prestigeStatType, pb.buffAmount);

            _curPrestigeBonusDataList[index] = pb;
        }

        StageManagerUI.Instance.m_prestigeOverlay.RevealNewPrestigeBonus(index, pb);

        // Saves only once this tutorial flag is set.
        if(TutorialManager.Instance.m_firstLightUpBuffs)
        {
            SaveSystem.SaveGame();
        }
    }

    /// <summary>
    /// Draws 0 to 100 inclusive and walks the cumulative chances of the slot's list: slot 1 uses
    /// tier1Chances, slots 0 and 2 use tier2Chances, and slot 3 uses tier3Chances. Example: chances
    /// [60, 30, 10] give tier 1 for 0–59, tier 2 for 60–89 and tier 3 for 90–99, and a draw of 100
    /// falls to the final else, also tier 3. Any other slot index yields tier 3.
    /// </summary>
    private int GetRandomTier(int index)
    {
        int tierRandomValue = UnityEngine.Random.Range(0, 101);

        if (index == 1)
        {
            if (tierRandomValue < prestigeSettings.tier1Chances[0])
            {
                return 1;
            }
            else if (tierRandomValue < (prestigeSettings.tier1Chances[0] + prestigeSettings.tier1Chances[1]))
            {
                return 2;
            }
            else if (tierRandomValue < (prestigeSettings.tier1Chances[0] + prestigeSettings.tier1Chances[1] + prestigeSettings.tier1Chances[2]))
            {
                return 3;
            }
            else
            {
                return 3;
            }
        }
        else if (index == 0 || index == 2)
        {
            if (tierRandomValue < prestigeSettings.tier2Chances[0])
            {
                return 1;
            }
            else if (tierRandomValue < (prestigeSettings.tier2Chances[0] + prestigeSettings.tier2Chances[1]))
            {
                return 2;
            }
            else if (tierRandomValue < (prestigeSettings.tier2Chances[0] + prestigeSettings.tier2Chances[1] + prestigeSettings.tier2Chances[2]))
            {
                return 3;
            }
            else
            {
                return 3;
            }
        }
        else if (index == 3)
        {
            if (tierRandomValue < prestigeSettings.tier3Chances[0])
            {
                return 1;
            }
            else if (tierRandomValue < (prestigeSettings.tier3Chances[0] + prestigeSettings.tier3Chances[1]))
            {
                return 2;
            }
            else if (tierRandomValue < (prestigeSettings.tier3Chances[0] + prestigeSettings.tier3Chances[1] + prestigeSettings.tier3Chances[2]))
            {
                return 3;
            }
            else
            {
                return 3;
            }
        }

        return 3;
    }

    /// <summary>
    /// Picks uniformly from the tier's bonus list. Tiers other than 1 and 2 draw from the tier 3
    /// list.
    /// </summary>
    private PrestigeBonusData RandomNewBonusFromTier(int tierIndex)
    {
        int idx;

        if (tierIndex == 1)
        {
            idx = UnityEngine.Random.Range(0, prestigeSettings.tier1BonusList.Count);

            return prestigeSettings.tier1BonusList[idx].prestigeBonusData;
        }
        else if (tierIndex == 2)
        {
            idx = UnityEngine.Random.Range(0, prestigeSettings.tier2BonusList.Count);

            return prestigeSettings.tier2BonusList[idx].prestigeBonusData;
        }
        else if (tierIndex == 3)
        {
            idx = UnityEngine.Random.Range(0, prestigeSettings.tier3BonusList.Count);

            return prestigeSettings.tier3BonusList[idx].prestigeBonusData;
        }

        idx = UnityEngine.Random.Range(0, prestigeSettings.tier3BonusList.Count);

        return prestigeSettings.tier3BonusList[idx].prestigeBonusData;
    }

    public void UnlockSlot(int index)
    {
        if (index == 2)
        {
            _secondSlotUnlocked = true;
        }
        else if (index == 3)
        {
            _thirdSlotUnlocked = true;
        }
    }

    private void ResetUnlockedSlot()
    {
        _secondSlotUnlocked = false;
        _thirdSlotUnlocked = false;
    }

    /// <summary>
    /// Matches on stat type only, across every slot, including the slot being rerolled.
    /// </summary>
    private bool AlreadyHaveStatBuff(PrestigeBonusData data)
    {
        foreach (KeyValuePair<int, PrestigeBonusData> item in _curPrestigeBonusDataList)
        {
            Debug.Log("This Bonus: "+ item.Value.prestigeStatType + " -> " + data.prestigeStatType);
            if (item.Value.prestigeStatType == data.prestigeStatType)
            {
                return true;
            }
        }

        return false;
    }

    public bool HavePrestigeBonus()
    {
        return _curPrestigeBonusDataList.Count > 0;
    }

    /// <summary>
    /// Returns the field itself, so changes made by callers change this manager's table.
    /// </summary>
    public Dictionary<int, PrestigeBonusData> GetPrestigeBonusDataList()
    {
        return _curPrestigeBonusDataList;
    }

    public tk2dSpriteData GetPrestigeBonusIcon(PrestigeBonusData data)
    {
        return prestigeSettings.GetPrestigeBonus(data).prestigeBonusIcon;
    }

    public Color GetTierColor(int tierIndex)
    {
        if (tierIndex == 1)
        {
            return prestigeSettings.tier1Color;
        }
        else if (tierIndex == 2)
        {
            return prestigeSettings.tier2Color;
        }
        else if (tierIndex == 3)
        {
            return prestigeSettings.tier3Color;
        }

        return Color.white;
    }

    public void PrestigeReadyToRoll()
    {
        _readyToRoll = true;
    }

    /// <summary>
    /// If a rebirth is under way, the overlay shows the new slot at once; otherwise the flag takes
    /// effect later through GetOldPrestigeBonus.
    /// </summary>
    public void UnlockExtraPrestigeSlot()
    {
        _unlockedExtraPrestige = true;

        if (isPrestiging)
        {
            StageManagerUI.Instance.m_prestigeOverlay.RevealExtraPrestigeSlot();
        }
    }

    /// <summary>
    /// Deactivates the staff first, then runs each manager's PrestigeReset in this order.
    /// </summary>
    public void ResetStats()
    {
        StaffManager.Instance.DeactivateStaff();
        AbilityManager.Instance.PrestigeReset();
        PlayerManager.Instance.PrestigeReset();
        GlobalStatsManager.Instance.PrestigeReset();
        CreatureManager.Instance.PrestigeReset();
        MonsterManager.Instance.PrestigeReset();
        StageManagerUI.Instance.PrestigeReset();
        DailyMonsterManager.Instance.PrestigeReset();
    }

    public void UnpurchasePremiumIAP()
    {
        _unlockedExtraPrestige = false;
    }

    /// <summary>
    /// Sets defaults for a new save. The extra slot unlock is left as it is.
    /// </summary>
    public void LoadDefaultData()
    {
        _curPrestigeBonusDataList.Clear();

        isPrestiging = false;

        ResetRerollCount();

        ResetUnlockedSlot();

        _lastPrestigeTime = TimeManager.Instance.ServerUtcTime;
    }

    /// <summary>
    /// The table is stored with its slot keys, which LoadSaveGameData reads back directly from
    /// version 2 on.
    /// </summary>
    public string GetSaveGameData()
    {
        PrestigeManagerSaveData data = new PrestigeManagerSaveData();
        data.m_prestigeBonusDataTable = _curPrestigeBonusDataList;
        data.m_prestigeProgress = _prestigeProgress;
        data.m_firstRerollCounter = _firstRerollCounter;
        data.m_secondRerollCounter = _secondRerollCounter;
        data.m_thirdRerollCounter = _thirdRerollCounter;
        data.m_extraRerollCounter = _extraRerollCounter;
        data.m_secondSlotUnlocked = _secondSlotUnlocked;
        data.m_thirdSlotUnlocked = _thirdSlotUnlocked;
        data.m_isPrestiging = isPrestiging;
        data.m_totalRelicAmount = m_totalRelicGain;
        data.m_lastPrestigeTime = _lastPrestigeTime;
        data.m_unlockedExtraPrestige = _unlockedExtraPrestige;
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        PrestigeManagerSaveData data = JsonConvert.DeserializeObject<PrestigeManagerSaveData>(dataString);
        // Saves before version 2 hold a list, and each entry is keyed by its tierIndex - 1.
        // Example: a tier 1 bonus lands at key 0.
        if (versionNumber < 2) 
        {
            for (int i = 0; i < data.m_prestigeBonusDataList.Count; i++)
            {
                _curPrestigeBonusDataList.Add(data.m_prestigeBonusDataList[i].tierIndex - 1, data.m_prestigeBonusDataList[i]);
            }
        }
        else
        {
            // A missing table loads as empty.
            if(data.m_prestigeBonusDataTable == null)
            {
                _curPrestigeBonusDataList = new Dictionary<int, PrestigeBonusData>();
            }
            else
            {
                _curPrestigeBonusDataList = data.m_prestigeBonusDataTable;
            }
        }
        _firstRerollCounter = data.m_firstRerollCounter;
        _secondRerollCounter = data.m_secondRerollCounter;
        _thirdRerollCounter = data.m_thirdRerollCounter;
        _extraRerollCounter = data.m_extraRerollCounter;
        _secondSlotUnlocked = data.m_secondSlotUnlocked;
        _thirdSlotUnlocked = data.m_thirdSlotUnlocked;
        isPrestiging = data.m_isPrestiging;
        m_totalRelicGain = data.m_totalRelicAmount;
        _lastPrestigeTime = data.m_lastPrestigeTime;
        _unlockedExtraPrestige = data.m_unlockedExtraPrestige;
        _prestigeProgress = data.m_prestigeProgress;
        // Saves before version 7 hold keys one lower, so every key moves up by one through a
        // temporary table. Example: a version 1 tier 1 bonus, keyed 0 above, ends at slot 1; a
        // version 5 entry at key 0 also moves to 1.
        if (versionNumber < 7)
        {
            Dictionary<int, PrestigeBonusData> corrected = new Dictionary<int, PrestigeBonusData>();
            foreach (KeyValuePair<int, PrestigeBonusData> entry in _curPrestigeBonusDataList)
            {
                corrected.Add(entry.Key + 1, new PrestigeBonusData(entry.Value));
            }
            _curPrestigeBonusDataList.Clear();
            foreach (KeyValuePair<int, PrestigeBonusData> entry in corrected)
            {
                _curPrestigeBonusDataList.Add(entry.Key, new PrestigeBonusData(entry.Value));
            }
        }
        // A save taken during a rebirth with no rolls gets slot 1 rolled here, plus slot 0 if it
        // is unlocked, with no uniqueness check and no UpdateStats call.
        if (isPrestiging && _curPrestigeBonusDataList.Count <= 0)
        {
            int newTierIndex = GetRandomTier(1);

            PrestigeBonusData newPrestigeBonusData = RandomNewBonusFromTier(newTierIndex);

            PrestigeBonusData pb1 = new PrestigeBonusData(newPrestigeBonusData);

            pb1.buffAmount = UnityEngine.Random.Range(pb1.minModifier, pb1.maxModifier + 1);

            _curPrestigeBonusDataList.Add(1, pb1);


            if (_unlockedExtraPrestige)
            {
                int newTierIndex0 = GetRandomTier(0);

                PrestigeBonusData newPrestigeBonusData0 = RandomNewBonusFromTier(newTierIndex0);

                PrestigeBonusData pb0 = new PrestigeBonusData(newPrestigeBonusData0);

                pb0.buffAmount = UnityEngine.Random.Range(pb0.minModifier, pb0.maxModifier + 1);

                _curPrestigeBonusDataList.Add(0, pb0);
            }
        } 
    }
}
