using System;
using System.Collections.Generic;

/// <summary>
/// The shop's save: the old ancient fey promo fields and the started limited-time offers.
/// </summary>
[Serializable]
public class ShopManagerSaveData
{
    public bool m_shownAncientFeyPromo;
    public DateTime m_ancientFeyPromoEndDate;
    public List<LimitedUserTimeIAPSaveData> m_limitedUserTimeIAPSaveDataList = new List<LimitedUserTimeIAPSaveData>();
    public List<LimitedRealTimeIAPSaveData> m_limitedRealTimeIAPSaveDataList = new List<LimitedRealTimeIAPSaveData>();
}
