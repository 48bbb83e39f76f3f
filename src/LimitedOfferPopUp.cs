/// <summary>
/// A limited-time offer: its item, price and time left; buying it marks the offer bought.
/// </summary>
public class LimitedOfferPopUp : PopUpBase
{
    public tk2dTextMesh m_nameText;
    public tk2dTextMesh m_priceText;
    public tk2dTextMesh m_timerText;

    private string m_itemKey;

    /// <summary>
    /// Update and OnClickBuy look the offer up by the key set here, so this runs before the pop-up
    /// is displayed, as the stage button's click does.
    /// </summary>
    public void SetOffer(string itemKey)
    {
        m_itemKey = itemKey;
        ShopItem item = ManagerBase<ShopManager>.Instance.GetLimitedTimeIAP(itemKey).m_data.m_shopItem;
        m_nameText.text = item.Name;
        m_priceText.text = item.FormattedPrice;
    }

    void Update()
    {
        // Seconds are rounded up and shown as hours:mm:ss, e.g. 3725.2 s becomes 3726 s, shown as
        // "1:02:06".
        m_timerText.text = LimitedOfferButtonUI.FormatTime(ManagerBase<ShopManager>.Instance.GetLimitedTimeIAP(m_itemKey).m_timerDuration.GetDuration());
    }

    public void OnClickBuy()
    {
        LimitedTimeIAP offer = ManagerBase<ShopManager>.Instance.GetLimitedTimeIAP(m_itemKey);
        // The offer is marked bought only in the purchase callback, and then saved. After that
        // IsOfferOpen is false, so the stage button hides.
        ManagerBase<ShopManager>.Instance.RequestItemPurchase(offer.m_data.m_shopItem, MonoSingleton<CloudSaveManager>.Instance.UserId, validationData =>
        {
            offer.m_bought = true;
            SaveSystem.SaveGame(false);
        });
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
