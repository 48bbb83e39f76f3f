using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The orbs set in the staff's slots: each adds its stat to the global stats, again after a prestige
/// has wiped them (ReloadOrb). Saved under ORB_KEY.
/// </summary>
public class OrbManager : ManagerBase<OrbManager>, ISaveGameDataHandler
{
    public List<Stat> m_equippedOrbs = new List<Stat>();

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey("ORB_KEY", this);
    }

    protected override void StartManager()
    {
        ReloadOrb();
    }

    public void ReloadOrb()
    {
        for (int i = 0; i < m_equippedOrbs.Count; i++)
            ManagerBase<GlobalStatsManager>.Instance.UpdateStats(m_equippedOrbs[i].type, m_equippedOrbs[i].amount);
    }

    public void LoadDefaultData()
    {
        m_equippedOrbs.Clear();
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(m_equippedOrbs);
    }

    public void LoadSaveGameData(int version, string dataString)
    {
        m_equippedOrbs = JsonConvert.DeserializeObject<List<Stat>>(dataString);
    }
}
