using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The artifacts the player owns: each adds its stat to the global stats, again after a prestige
/// has wiped them (ReloadArtifacts). Saved under ARTIFACT_KEY.
/// </summary>
public class ArtifactManager : ManagerBase<ArtifactManager>, ISaveGameDataHandler
{
    public List<Stat> m_artifacts = new List<Stat>();

    public int ArtifactsCount
    {
        get { return m_artifacts.Count; }
    }

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey("ARTIFACT_KEY", this);
    }

    protected override void StartManager()
    {
        ReloadArtifacts();
    }

    public void ReloadArtifacts()
    {
        for (int i = 0; i < m_artifacts.Count; i++)
            ManagerBase<GlobalStatsManager>.Instance.UpdateStats(m_artifacts[i].type, m_artifacts[i].amount);
    }

    public void LoadDefaultData()
    {
        m_artifacts.Clear();
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(m_artifacts);
    }

    public void LoadSaveGameData(int version, string dataString)
    {
        m_artifacts = JsonConvert.DeserializeObject<List<Stat>>(dataString);
    }
}
