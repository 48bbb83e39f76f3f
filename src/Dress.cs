/// <summary>
/// A dress as the player has it: its data, whether it is owned, and its level (level n gives the first n
/// stats of the dress).
/// </summary>
public class Dress
{
    public DressData m_dressData;
    public bool m_owned;
    public int m_level = 1;

    public Dress(DressData dressData)
    {
        m_dressData = dressData;
    }

    public bool IsMaxLevel
    {
        get { return m_level >= m_dressData.m_statList.Count; }
    }

    /// <summary>The first stat's amount as shown beside its name, e.g. "+10%".</summary>
    public string GetBaseStat1AmountFormat
    {
        get { return "+" + m_dressData.m_statList[0].amount + "%"; }
    }
}
