using System;

/// <summary>
/// A saved real-time offer: the date it ends.
/// </summary>
[Serializable]
public class LimitedRealTimeIAPSaveData
{
    public string m_itemKey;
    public bool m_bought;
    public DateTime m_endDate;
}
