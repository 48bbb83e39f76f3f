using System;

/// <summary>
/// PlayerManager's part of the save (key PLAYER_KEY): the balances, the progress and the dates, as
/// plain values.
/// </summary>
[Serializable]
public class PlayerManagerSaveData
{
    public string m_name;
    public BigNumber m_gold;
    public int m_gem;
    public int m_relic;
    public int m_prestigeLevel;
    public int m_prestigeRewardLevel;
    public int m_progress;
    public bool m_bossFight;
    public bool m_fightingBoss;
    public BigNumber m_uncollectedOfflineGold;
    public DateTime m_lastWatchCPDate;
    public DateTime m_lastWatchADInterstitialDate;
    public TimeSpan m_totalPlayTime;
    public bool m_cheat;
    public bool m_rateMe;
    public bool m_pass;
    // PlayerManager writes the login date only once offline gold was checked this session; a save
    // written without that check keeps the time of the save, not the year 1.
    public DateTime m_lastLoginDate = TimeManager.Instance.ServerUtcTime;
    public DateTime Timestamp;
}
