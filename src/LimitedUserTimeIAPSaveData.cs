using System;

/// <summary>
/// A saved user-time offer: the seconds it has left.
/// </summary>
[Serializable]
public class LimitedUserTimeIAPSaveData
{
    public string m_itemKey;
    public bool m_bought;
    public int m_durationLeft;
}
