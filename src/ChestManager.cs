/*
 * Keeps running totals of opals, staffs and orbs from opened chests, plus the next time the daily
 * chest is free. PurchaseChest rolls the chest's opals, takes its fixed staffs and orbs, and adds
 * all three to the totals. ClaimDailyChest first moves the free time forward by the cooldown and
 * clears the shop reminder, then makes the same purchase. All four fields are stored as one JSON
 * object under the key registered in InitManager.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Opens chests: rolls the opals of a chest and gives its staffs and orbs, keeping the totals; the daily
/// chest is free once its cooldown has passed.
/// </summary>
public class ChestManager : ManagerBase<ChestManager>, ISaveGameDataHandler
{
    private const string CHEST_SAVE_KEY = "CHEST_KEY";

    public DateTime m_nextDailyChestTime;
    public int m_opals;
    public int m_staffs;
    public int m_orbs;

    private class SaveData
    {
        public DateTime m_nextDailyChestTime;
        public int m_opals;
        public int m_staffs;
        public int m_orbs;
    }

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey(CHEST_SAVE_KEY, this);
    }

    public bool IsDailyChestReady
    {
        get { return TimeManager.Instance.ServerUtcTime >= m_nextDailyChestTime; }
    }

    /// <summary>Seconds until the daily chest is free again.</summary>
    public float DailyChestTimeLeft
    {
        // A time that has already passed gives a negative span, which is clamped to 0. For
        // example, a chest that was due 30 s ago reports 0.
        get { return Mathf.Max(0f, (float)(m_nextDailyChestTime - TimeManager.Instance.ServerUtcTime).TotalSeconds); }
    }

    /// <summary>The shop button reminds of a free daily chest.</summary>
    public void OnGameStart()
    {
        ManagerBase<StageManagerUI>.Instance.m_shopButtonUI.SetReminder(IsDailyChestReady);
    }

    public ChestPurchaseResult PurchaseChest(ChestShopItem chest)
    {
        ChestPurchaseResult result = new ChestPurchaseResult();
        // Unity's int Random.Range excludes its upper bound, so the +1 makes the max inclusive:
        // min 2 and max 5 can roll 2, 3, 4 or 5.
        result.m_opals = UnityEngine.Random.Range(chest.m_opalMinQuantity, chest.m_opalMaxQuantity + 1);
        result.m_staffs = chest.m_staffQuantity;
        result.m_orbs = chest.m_orbQuantity;
        m_opals += result.m_opals;
        m_staffs += result.m_staffs;
        m_orbs += result.m_orbs;
        return result;
    }

    public ChestPurchaseResult ClaimDailyChest(ChestDailyShopItem chest)
    {
        // The cooldown is counted from the moment of the claim, not from when the chest became
        // free.
        m_nextDailyChestTime = TimeManager.Instance.ServerUtcTime.AddSeconds(chest.m_timeCooldown);
        ManagerBase<StageManagerUI>.Instance.m_shopButtonUI.SetReminder(false);
        return PurchaseChest(chest);
    }

    public void LoadDefaultData()
    {
        // MinValue makes IsDailyChestReady true right away on a new game.
        m_nextDailyChestTime = DateTime.MinValue;
        m_opals = m_staffs = m_orbs = 0;
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(new SaveData() { m_nextDailyChestTime = m_nextDailyChestTime, m_opals = m_opals, m_staffs = m_staffs, m_orbs = m_orbs });
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        // The loaded values replace the current ones rather than adding to them.
        SaveData data = JsonConvert.DeserializeObject<SaveData>(dataString);
        m_nextDailyChestTime = data.m_nextDailyChestTime;
        m_opals = data.m_opals;
        m_staffs = data.m_staffs;
        m_orbs = data.m_orbs;
    }
}
