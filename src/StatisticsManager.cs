/*
 * Holds the player's all-time statistics in one dictionary keyed by type, which UpdateStatistic
 * grows and the save system writes and reads back whole as JSON under the key registered in
 * InitManager; LoadDefaultData empties it, and a type with no entry counts as 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The player's all-time statistics: totals that only grow, and the highest distance reached.
/// Saved under STATISTICS_KEY.
/// </summary>
public class StatisticsManager : ManagerBase<StatisticsManager>, ISaveGameDataHandler
{
    public enum AllTimeStatisticsType
    {
        HighestDistanceReached,
        AccumulatedClicks,
        AccumulatedMonsterKills,
        AccumulatedGoldenMonstersKilled,
        AccumulatedBossKills,
        AccumulatedStarDust,
        AccumulatedPrestiges,
        AccumulatedAerolite
    }

    public Dictionary<AllTimeStatisticsType, double> m_statistics = new Dictionary<AllTimeStatisticsType, double>();

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey("STATISTICS_KEY", this);
    }

    /// <summary>Adds to an accumulated total; the highest distance keeps the larger value.</summary>
    public void UpdateStatistic(AllTimeStatisticsType type, double value)
    {
        double current;
        // A missing entry leaves current at 0: adding 5 clicks to none stores 5, and a distance of
        // 90 after 120 keeps 120.
        m_statistics.TryGetValue(type, out current);
        if (type == AllTimeStatisticsType.HighestDistanceReached)
            m_statistics[type] = value > current ? value : current;
        else
            m_statistics[type] = current + value;
    }

    public void LoadDefaultData()
    {
        m_statistics.Clear();
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(m_statistics);
    }

    public void LoadSaveGameData(int version, string dataString)
    {
        // Replaces the dictionary whole; the version is not used.
        m_statistics = JsonConvert.DeserializeObject<Dictionary<AllTimeStatisticsType, double>>(dataString);
    }
}
