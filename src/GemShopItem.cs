/// <summary>
/// A pack of gems; the offer id (1 for the smallest pack up) pairs packs in the gem offer.
/// </summary>
public class GemShopItem : ShopItem
{
    public int m_gemItemOfferId;
}
