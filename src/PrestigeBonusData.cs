using System;
using Newtonsoft.Json;

/// <summary>
/// A blessing: a bonus to one GlobalStatsManager total, rolled between minModifier and maxModifier
/// into buffAmount. The settings hold the templates; a rolled blessing is a copy, saved as JSON.
/// </summary>
[Serializable]
public class PrestigeBonusData
{
    public Stat.Type prestigeStatType;
    public int tierIndex;
    public int minModifier;
    public int maxModifier;
    public int buffAmount;
    // A unique blessing is held by one slot at most.
    public bool isUnique;
    // A percentage shows its amount; any other shows 100 + amount (a multiplier in percent).
    public bool isPercentageType;

    public PrestigeBonusData()
    {
    }

    public PrestigeBonusData(PrestigeBonusData other)
    {
        prestigeStatType = other.prestigeStatType;
        tierIndex = other.tierIndex;
        minModifier = other.minModifier;
        maxModifier = other.maxModifier;
        buffAmount = other.buffAmount;
        isUnique = other.isUnique;
        isPercentageType = other.isPercentageType;
    }

    /// <summary>The format of the blessing's text, {0} taking the amount ("blessing_" + the stat type, sheet Blessings).</summary>
    [JsonIgnore]
    public string Description
    {
        get { return Language.Get("blessing_" + prestigeStatType, Language.TableCategory.Blessings); }
    }

    /// <summary>The same template: same stat and same tier.</summary>
    public bool IsSameBonus(PrestigeBonusData other)
    {
        return other.prestigeStatType == prestigeStatType && other.tierIndex == tierIndex;
    }
}
