/// <summary>
/// A chest: ChestManager rolls its opals between the min and max and gives its staffs and orbs.
/// </summary>
public class ChestShopItem : ShopItem
{
    public ChestDiscoverUI.CHEST_TYPE m_chestType;
    public int m_opalMinQuantity;
    public int m_opalMaxQuantity;
    public int m_staffQuantity;
    public int m_orbQuantity;
}
