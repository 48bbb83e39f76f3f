using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop: a row for each item on sale (daily chest, daily gem, chests, gem packs, premium items) with
/// its price and buy button, and the restore-purchases button.
/// </summary>
public class ShopUI : PopUpBase
{
    public Transform m_itemContainer;

    private List<ShopItemUI> m_rows = new List<ShopItemUI>();

    public override void Init()
    {
        ShopManager shop = ManagerBase<ShopManager>.Instance;
        List<ShopItem> items = new List<ShopItem>();
        items.Add(shop.m_chestDailyShopItem);
        items.Add(shop.m_gemDailyShopItem);
        items.AddRange(shop.m_chestItems);
        items.AddRange(shop.m_gemItems);
        items.AddRange(shop.m_premiumItems);
        for (int i = 0; i < items.Count; i++)
        {
            ShopItemUI row = SceneBuilder.Create<ShopItemUI>(items[i].shortKey, m_itemContainer);
            row.transform.localPosition = new Vector3(0f, -i, 0f);
            row.SetItem(items[i]);
            m_rows.Add(row);
        }
        base.Init();
    }

    public override void Open()
    {
        base.Open();
        foreach (ShopItemUI row in m_rows)
        {
            row.gameObject.SetActive(row.IsUnlocked);
        }
    }

    /// <summary>The merchant fey was found: the shop button shows from now on.</summary>
    public void UnlockStore()
    {
        ManagerBase<TutorialManager>.Instance.m_unlockFirstChest = true;
        ManagerBase<StageManagerUI>.Instance.DisplayShopButtonUI(true, true);
    }

    public void OnClickRestore()
    {
        ManagerBase<ShopManager>.Instance.RestorePurchase();
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
