using System;

/// <summary>
/// An item of the shop's catalogue: what it is, what it costs (gems, gold, nothing, or real money through
/// the store, whose price comes with its product) and what it gives.
/// </summary>
public class ShopItem
{
    public enum ItemType
    {
        DummyDailyGem,
        PremiumItem,
        BundleShopItem,
        StardustStorm,
        MaterialChest,
        DailyChest,
        Chest,
        DailyGem,
        Gems,
        StaffChest,
        DressItem,
        LightSeed
    }

    public enum CurrencyType
    {
        RealMoney,
        None,
        Gem,
        Gold
    }

    /// <summary>One thing an item gives, and how many.</summary>
    [Serializable]
    public class ItemData
    {
        public ItemType itemType;
        public int quantity;
    }

    public string identifier;
    public string shortKey;
    public bool isConsumable;
    public bool isIAP;
    public string spriteName;
    public tk2dSpriteCollectionData spriteCollectionData;
    public string analyticsItemType;
    public string analyticsItemId;
    public CurrencyType currency;
    public float price;
    public ItemType itemType;
    public int quantity;
    public ItemData itemData;
    public bool m_isPromoItem;
    public string bonusDesc;

    private IAPProduct m_product;

    public float Price
    {
        get { return price; }
    }

    /// <summary>The store's price for a store item (empty until the products are loaded), else the amount.</summary>
    public string FormattedPrice
    {
        get
        {
            if (isIAP)
            {
                return m_product != null ? m_product.m_price : string.Empty;
            }
            if (currency == CurrencyType.None)
            {
                return Language.Get("ui_shop_free", "Shop");
            }
            return Price.ToString();
        }
    }

    public string Name
    {
        get { return Language.Get("shop_item_" + shortKey, "Shop"); }
    }

    public void SetIAPProduct(IAPProduct product)
    {
        m_product = product;
    }

    public virtual ItemData[] GetItemData()
    {
        return new ItemData[] { itemData };
    }
}
