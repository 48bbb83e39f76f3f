/// <summary>
/// What an opened chest gave.
/// </summary>
public class ChestPurchaseResult
{
    public int m_opals;
    public int m_staffs;
    public int m_orbs;
}
