/// <summary>
/// The offer of the Lumi Crown Lantern (a paid item: the upgraded queen and lantern), opened from the
/// auto-creature tab; buying goes through the shop's store purchase.
/// </summary>
public class LumiLanternPremiumPopUp : PopUpBase
{
    public tk2dTextMesh m_titleTxt;
    public tk2dTextMesh m_descriptionTxt;
    public ButtonBase m_buyButton;

    public override void Open()
    {
        base.Open();
        m_titleTxt.text = Language.Get("lumicrownlantern_name", "Shop");
        m_descriptionTxt.text = Language.Get("lumicrownlantern_desc", "Shop");
        m_buyButton.gameObject.SetActive(!CreatureManager.Instance.PurchasedLumiCrownLantern);
    }

    public void OnClickBuy()
    {
        PremiumShopItem item = ShopManager.Instance.GetPremiumShopItem(PremiumShopItem.PREMIUM_TYPE.LumiCrownLantern);
        StageManagerUI.Instance.ClosePopUp();
        ShopManager.Instance.RequestItemPurchase(item, CloudSaveManager.Instance.UserId, null);
    }

    public void OnClickClose()
    {
        StageManagerUI.Instance.ClosePopUp();
    }
}
