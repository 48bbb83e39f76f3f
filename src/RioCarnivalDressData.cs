/// <summary>
/// One outfit set of the Rio Carnival shop: the body and the head piece, each with its price in
/// feathers.
/// </summary>
public class RioCarnivalDressData
{
    public DressData m_dressData;
    public DressData m_headDressData;
    public int m_bodyDressCost;
    public int m_headDressCost;

    public int GetCost(DressData dressData)
    {
        return dressData.m_dressType == DressData.DRESS_TYPE.Body ? m_bodyDressCost : m_headDressCost;
    }
}
