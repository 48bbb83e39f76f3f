using System;

/// <summary>
/// A one-time purchase that unlocks a premium feature. The delegates tell the shop whether it can still be
/// bought, whether it is shown yet, and whether its promo (discount) offer runs.
/// </summary>
public class PremiumShopItem : ShopItem
{
    public enum PREMIUM_TYPE
    {
        AncientFey,
        KeepersOfTheLight,
        LumiCrownLantern,
        DivineTiara,
        SpiritOfTheStaff,
        StardustStorm
    }

    public PREMIUM_TYPE m_premiumType;
    public Func<bool> m_purchaseEnableDelegate;
    public Func<bool> m_unlockEnableDelegate;
    public Func<bool> m_discountEnabledDelegate;
}
