/// <summary>
/// Not enough gems: how many are missing, and the two gem packs that the shop offers for them
/// (ShopManager.GetGemOffer), each with its price and buy button.
/// </summary>
public class GemOfferPopUp : MessagePopUp
{
    public ShopItemUI m_offer1;
    public ShopItemUI m_offer2;

    public void SetOffer(GemShopItem[] offers)
    {
        m_offer1.SetItem(offers[0]);
        m_offer2.SetItem(offers[1]);
    }
}
