using System;

/// <summary>
/// A limited-time offer: its key, whether its time runs in user (played) time or real time, its duration
/// in seconds and the shop item it sells.
/// </summary>
[Serializable]
public class LimitedTimeIAPData
{
    public enum TIME_TYPE
    {
        UserTime,
        RealTime
    }

    public string m_itemKey;
    public TIME_TYPE m_timeType;
    public int m_duration;
    public ShopItem m_shopItem;
}
