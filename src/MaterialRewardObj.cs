/// <summary>
/// A guild material given as a reward, and how many.
/// </summary>
public class MaterialRewardObj
{
    public MaterialData m_data;
    public int m_amount;

    public MaterialRewardObj(MaterialData data, int amount)
    {
        m_data = data;
        m_amount = amount;
    }
}
