using System;
using Newtonsoft.Json;

/// <summary>
/// The daily monster: each day, once enough monsters are beaten, it can be summoned once; beating it
/// pays gems. The [JsonProperty] fields are saved under DAILY_MONSTER_KEY.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class DailyMonsterManager : ManagerBase<DailyMonsterManager>, ISaveGameDataHandler
{
    public int m_killRequirement = 30;
    public int m_gemReward = 10;

    [JsonProperty]
    public DateTime m_day;
    [JsonProperty]
    public int m_dailyProgress;
    [JsonProperty]
    public bool m_killedToday;
    [JsonProperty]
    public bool m_rewardPending;

    public bool summonedDailyMonster;

    public bool IsReady
    {
        get { return !m_killedToday && !summonedDailyMonster && m_dailyProgress >= m_killRequirement; }
    }

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey("DAILY_MONSTER_KEY", this);
    }

    /// <summary>A new day starts the count again.</summary>
    public void CheckDailyMonsterProgress()
    {
        DateTime today = TimeManager.Instance.ServerUtcTime.Date;
        if (m_day != today)
        {
            m_day = today;
            m_dailyProgress = 0;
            m_killedToday = false;
        }
    }

    public void IncreaseDailyProgress()
    {
        CheckDailyMonsterProgress();
        if (!m_killedToday && m_dailyProgress < m_killRequirement)
            m_dailyProgress++;
    }

    /// <summary>The daily monster button: the day's monster takes the current one's place.</summary>
    public void SummonDailyMonster()
    {
        if (!IsReady)
            return;
        summonedDailyMonster = true;
        ManagerBase<MonsterManager>.Instance.SummonDailyMonster();
    }

    public void KilledDailyMonster()
    {
        summonedDailyMonster = false;
        m_killedToday = true;
        m_rewardPending = true;
        CheckForUnclaimedReward();
    }

    /// <summary>Pays a reward that was earned but not paid (the game closed in between).</summary>
    public void CheckForUnclaimedReward()
    {
        if (!m_rewardPending)
            return;
        m_rewardPending = false;
        ManagerBase<PlayerManager>.Instance.AddGems(m_gemReward, true);
    }

    public void PrestigeReset()
    {
        summonedDailyMonster = false;
    }

    public void LoadDefaultData()
    {
        m_day = TimeManager.Instance.ServerUtcTime.Date;
        m_dailyProgress = 0;
        m_killedToday = false;
        m_rewardPending = false;
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(this);
    }

    public void LoadSaveGameData(int version, string dataString)
    {
        JsonConvert.PopulateObject(dataString, this);
    }
}
