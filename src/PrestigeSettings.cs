using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The blessings of a rebirth (Resources/PrestigeSettings.json): per tier the blessings that can be
/// rolled and its colour; per slot kind the tier chances (in percent, tier 1 to 3) and the reroll
/// costs in gems (one entry per reroll, the last one repeating); the gem costs of slots 2 and 3.
/// Slot 1 uses the tier 1 chances and costs, slots 0 and 2 the tier 2 ones, slot 3 the tier 3 ones.
/// </summary>
[CreateAssetMenu(fileName = "PrestigeSettings", menuName = "PrestigeSettings")]
public class PrestigeSettings : ScriptableObject
{
    [Serializable]
    public class PrestigeBonus
    {
        public PrestigeBonusData prestigeBonusData;

        // A blessing shows the icon of its stat.
        public tk2dSpriteData prestigeBonusIcon
        {
            get { return new tk2dSpriteData { SpriteName = Stat.GetIconType(prestigeBonusData.prestigeStatType) }; }
        }
    }

    public List<PrestigeBonus> tier1BonusList;
    public List<PrestigeBonus> tier2BonusList;
    public List<PrestigeBonus> tier3BonusList;

    public int[] tier1Chances;
    public int[] tier2Chances;
    public int[] tier3Chances;

    public List<int> tier1RerollCost;
    public List<int> tier2RerollCost;
    public List<int> tier3RerollCost;

    public int tier2UnlockCost;
    public int tier3UnlockCost;

    public Color tier1Color;
    public Color tier2Color;
    public Color tier3Color;

    public static PrestigeSettings Instance
    {
        get { return Resources.Load<PrestigeSettings>("PrestigeSettings"); }
    }

    /// <summary>The settings' entry of the blessing (same stat in the list of its tier).</summary>
    public PrestigeBonus GetPrestigeBonus(PrestigeBonusData data)
    {
        List<PrestigeBonus> list = data.tierIndex == 1 ? tier1BonusList : data.tierIndex == 2 ? tier2BonusList : tier3BonusList;
        return list.Find(bonus => bonus.prestigeBonusData.IsSameBonus(data));
    }
}
