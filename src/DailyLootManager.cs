using System;
using Newtonsoft.Json;

/// <summary>
/// The daily loot: once a day its gems can be revealed. The day's first start reveals it; a day that
/// begins while playing shows the button (StageManager). Saved under DAILY_LOOT_KEY.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class DailyLootManager : ManagerBase<DailyLootManager>, ISaveGameDataHandler
{
    public int m_gemReward = 5;

    [JsonProperty]
    public DateTime m_lastRevealDay;

    public bool CanReveal
    {
        get { return TimeManager.Instance.ServerUtcTime.Date > m_lastRevealDay; }
    }

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey("DAILY_LOOT_KEY", this);
    }

    public void PopUpOnGameStart()
    {
        Reveal();
    }

    /// <summary>The daily loot button: pays the day's loot.</summary>
    public void Reveal()
    {
        if (!CanReveal)
            return;
        m_lastRevealDay = TimeManager.Instance.ServerUtcTime.Date;
        ManagerBase<PlayerManager>.Instance.AddGems(m_gemReward, true);
        ManagerBase<StageManagerUI>.Instance.DisplayDailyLootRewardButton(false);
    }

    public void LoadDefaultData()
    {
        m_lastRevealDay = DateTime.MinValue;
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
