using System;
using Newtonsoft.Json;

/// <summary>
/// The daily gem subscription (the diamond angel's offer): a purchase pays gems on each of the next days,
/// on the day's first start or resume, brought by the diamond angel. Saved under DAILY_GEM_KEY.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class DailyGemManager : ManagerBase<DailyGemManager>, ISaveGameDataHandler
{
    public int m_gemsPerDay = 50;
    public int m_days = 30;
    public DiamondAngel m_diamondAngel;

    [JsonProperty]
    public int m_daysLeft;
    [JsonProperty]
    public DateTime m_lastClaimDay;

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey("DAILY_GEM_KEY", this);
    }

    public void PurchaseDailyGem()
    {
        m_daysLeft += m_days;
        ClaimDailyGem();
    }

    public void PopUpOnGameStart()
    {
        ClaimDailyGem();
    }

    public void OnAppResume()
    {
        ClaimDailyGem();
    }

    void ClaimDailyGem()
    {
        DateTime today = TimeManager.Instance.ServerUtcTime.Date;
        if (m_daysLeft <= 0 || m_lastClaimDay >= today)
            return;
        m_lastClaimDay = today;
        m_daysLeft--;
        // The diamond angel brings the day's gems: its pearls raise the shown gems as they arrive.
        ManagerBase<PlayerManager>.Instance.AddGems(m_gemsPerDay);
        m_diamondAngel.InitDiamondAngel(m_gemsPerDay);
    }

    public void LoadDefaultData()
    {
        m_daysLeft = 0;
        m_lastClaimDay = DateTime.MinValue;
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
