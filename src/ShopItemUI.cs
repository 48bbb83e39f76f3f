using UnityEngine;

/// <summary>
/// A row of the shop: the item's icon, name and price, and its buy button (which sends OnClickBuy to the
/// row). A premium item shows only once unlocked, and as owned once bought; during its promo the promo
/// item is sold.
/// </summary>
public class ShopItemUI : MonoBehaviour
{
    public tk2dSprite m_icon;
    public tk2dTextMesh m_nameText;
    public tk2dTextMesh m_priceText;
    public tk2dUIItem m_buyButton;

    private ShopItem m_item;

    public void SetItem(ShopItem item)
    {
        m_item = item;
        m_icon.SetSprite(item.spriteCollectionData, item.spriteName);
        m_nameText.text = item.Name;
        m_buyButton.sendMessageTarget = gameObject;
        m_buyButton.SendMessageOnClickMethodName = "OnClickBuy";
    }

    /// <summary>The item a click buys (the promo one while its discount runs).</summary>
    private ShopItem SaleItem
    {
        get
        {
            PremiumShopItem premium = m_item as PremiumShopItem;
            if (premium != null && premium.m_discountEnabledDelegate != null && premium.m_discountEnabledDelegate())
            {
                return ManagerBase<ShopManager>.Instance.GetPremiumPromoShopItem(premium.m_premiumType);
            }
            return m_item;
        }
    }

    private bool CanBuy
    {
        get
        {
            PremiumShopItem premium = m_item as PremiumShopItem;
            if (premium != null)
            {
                return premium.m_purchaseEnableDelegate();
            }
            if (m_item is ChestDailyShopItem)
            {
                return ManagerBase<ChestManager>.Instance.IsDailyChestReady;
            }
            return true;
        }
    }

    /// <summary>A premium item is on sale once unlocked.</summary>
    public bool IsUnlocked
    {
        get
        {
            PremiumShopItem premium = m_item as PremiumShopItem;
            return premium == null || premium.m_unlockEnableDelegate();
        }
    }

    void Update()
    {
        m_buyButton.gameObject.SetActive(CanBuy);
        if (m_item is ChestDailyShopItem && !CanBuy)
        {
            m_priceText.text = LimitedOfferButtonUI.FormatTime(ManagerBase<ChestManager>.Instance.DailyChestTimeLeft);
        }
        else
        {
            m_priceText.text = CanBuy ? SaleItem.FormattedPrice : Language.Get("ui_shop_owned", "Shop");
        }
    }

    /// <summary>Gems and gold are checked first: without enough gems the gem offer opens and nothing is taken.</summary>
    public void OnClickBuy()
    {
        if (!CanBuy)
        {
            return;
        }
        ShopItem item = SaleItem;
        PlayerManager player = ManagerBase<PlayerManager>.Instance;
        if (!item.isIAP && item.currency == ShopItem.CurrencyType.Gem && player.m_gem < (int)item.Price)
        {
            ManagerBase<StageManagerUI>.Instance.DisplayNotEnoughGemPopUp((int)item.Price - player.m_gem, StageManagerUI.POP_STYLE.SwitchKeep);
            return;
        }
        if (!item.isIAP && item.currency == ShopItem.CurrencyType.Gold && player.m_gold < (BigNumber)item.Price)
        {
            return;
        }
        ManagerBase<ShopManager>.Instance.RequestItemPurchase(item, MonoSingleton<CloudSaveManager>.Instance.UserId, null);
    }
}
