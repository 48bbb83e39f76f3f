using UnityEngine;

/// <summary>
/// The shop's part of the start: the shop's sprites, the keys of the limited-offer buttons, the target of
/// the pre-register claim button, and the ancient fey promo prefab.
/// </summary>
public partial class GameSystem
{
    static partial void BuildShop()
    {
        ShopManager shop = Manager<ShopManager>();
        shop.m_premiumItemSpriteDatas = ShopSprites("shop_premium", 5);
        shop.m_chestSpriteDatas = ShopSprites("shop_chest", 5);
        shop.m_gemIconSprite = ShopSprites("shop_gems", 6);
        shop.m_dailyGemIconSprite = new tk2dSpriteData() { SpriteName = "shop_dailygem" };

        s_ui.m_starterPack1ButtonUI.m_itemKey = "STARTER_PACK1_2019";
        s_ui.m_stardustStormButtonUI.m_itemKey = "STARDUST_STORM_2019";
        s_ui.m_guildPack1ButtonUI.m_itemKey = "GUILD_PACK1_2019";
        s_ui.m_ancientFeyOfferButtonUI.m_itemKey = "ANCIENT_FEY_PROMO";
        s_ui.m_preRegisterPopUp.m_claimButton.m_tk2dUIItem.sendMessageTarget = s_ui.m_preRegisterPopUp.gameObject;

        Resources.RegisterPrefab("Objects/AncientFeyPromo", () => new GameObject("AncientFeyPromo"));
    }

    static tk2dSpriteData[] ShopSprites(string name, int count)
    {
        tk2dSpriteData[] sprites = new tk2dSpriteData[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new tk2dSpriteData() { SpriteName = name + (i + 1) };
        }
        return sprites;
    }
}
