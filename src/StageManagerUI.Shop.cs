using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The shop's part of the stage UI: the shop and its button, the limited-offer buttons and pop-up, the
/// pop-ups of what was bought, and the pre-register gift.
/// </summary>
public partial class StageManagerUI
{
    public ShopButtonUI m_shopButtonUI;
    public ShopUI m_shopUI;
    public LimitedOfferButtonUI m_starterPack1ButtonUI;
    public LimitedOfferButtonUI m_stardustStormButtonUI;
    public LimitedOfferButtonUI m_guildPack1ButtonUI;
    public LimitedOfferButtonUI m_ancientFeyOfferButtonUI;
    public LimitedOfferPopUp m_limitedOfferPopUp;
    public ChestDiscoverUI m_chestDiscoverUI;
    public ShopRewardPopUp m_lightSeedPurchasePopUp;
    public ShopRewardPopUp m_guildChestRewardUI;
    public ShopRewardPopUp m_shopItemPurchaseDiscoverUI;
    public PreRegisterGiftButtonUI m_preRegisterGiftButtonUI;
    public PreRegisterPopUp m_preRegisterPopUp;

    public void DisplayShopButtonUI(bool flag, bool animate)
    {
        m_shopButtonUI.Show(flag, animate);
    }

    public void DisplayStarterPack1Button(bool flag, bool animate)
    {
        m_starterPack1ButtonUI.Show(flag, animate);
    }

    public void DisplayStardustStormButton(bool flag, bool animate)
    {
        m_stardustStormButtonUI.Show(flag, animate);
    }

    public void DisplayGuildPack1Button(bool flag, bool animate)
    {
        m_guildPack1ButtonUI.Show(flag, animate);
    }

    public void DisplayGuildPack1PopUp(POP_STYLE style)
    {
        m_limitedOfferPopUp.SetOffer(m_guildPack1ButtonUI.m_itemKey);
        DisplayPopUp(m_limitedOfferPopUp, style);
    }

    public void DisplayAncientFeyOfferButton(bool flag, bool animate)
    {
        m_ancientFeyOfferButtonUI.Show(flag, animate);
    }

    public void DisplayDiscoverChestPopUp(ChestPurchaseResult result, ChestDiscoverUI.CHEST_TYPE chestType, POP_STYLE style, Callback callback)
    {
        m_chestDiscoverUI.SetChest(result, chestType, callback);
        DisplayPopUp(m_chestDiscoverUI, style);
    }

    public void DisplayLightSeedPurchasePopUp(bool success, POP_STYLE style, Callback callback)
    {
        m_lightSeedPurchasePopUp.SetContent(success ? "ui_shop_lightseed_success" : "ui_shop_lightseed_fail", null, "icon_lightseed", string.Empty, callback);
        DisplayPopUp(m_lightSeedPurchasePopUp, style);
    }

    public void DisplayGuildChestRewardUI(List<MaterialRewardObj> rewards, POP_STYLE style)
    {
        string content = string.Join("\n", rewards.Select(r => r.m_data.Name + " x" + r.m_amount));
        m_guildChestRewardUI.SetContent("ui_guild_chest_reward", null, null, content, null);
        DisplayPopUp(m_guildChestRewardUI, style);
    }

    public void DisplayShopItemPurchaseDiscoverUI(PremiumShopItem item, POP_STYLE style, Callback callback)
    {
        m_shopItemPurchaseDiscoverUI.SetContent("ui_shop_obtained", item.spriteCollectionData, item.spriteName, item.Name, callback);
        DisplayPopUp(m_shopItemPurchaseDiscoverUI, style);
    }

    public void DisplayPreRegisterPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_preRegisterPopUp, style);
    }
}
