using System;
using System.Collections.Generic;

/// <summary>
/// PrestigeManager's save (key "PRESTIGE_BONUS_KEY"): the blessings by slot, the reroll counters,
/// the slot unlocks, the rebirth under way and its relics.
/// </summary>
public class PrestigeManagerSaveData
{
    public Dictionary<int, PrestigeBonusData> m_prestigeBonusDataTable;
    // Saves before version 2 held the blessings as a list.
    public List<PrestigeBonusData> m_prestigeBonusDataList;
    public int m_prestigeProgress;
    public int m_firstRerollCounter;
    public int m_secondRerollCounter;
    public int m_thirdRerollCounter;
    public int m_extraRerollCounter;
    public int m_totalRelicAmount;
    public bool m_secondSlotUnlocked;
    public bool m_thirdSlotUnlocked;
    public bool m_isPrestiging;
    public bool m_unlockedExtraPrestige;
    public DateTime m_lastPrestigeTime;
}
