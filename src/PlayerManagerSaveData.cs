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
    public DateTime m_lastLoginDate;
    public DateTime Timestamp;
}
