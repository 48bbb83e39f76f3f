// Stand-in for the billing plug-in (IAPAgent): it lists the store's catalogue with a plain price, but no money is
// ever taken: every purchase answers unpaid, a restore finds nothing, and nothing is left unfulfilled at the start.
// Only a test may make the next purchase paid (m_payNextPurchase).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Game.Tests")]

public enum IAPCode
{
    OK,
    INIT_DONE_PREV,
    PLUGIN_ERROR_MSG,
    INTERNET_CONNECTION,
    PRODUCTS_ALREDY_LOADED,
    NOT_PAID
}

public class IAPProduct
{
    public string m_id;
    public string m_price;
}

public class IAPVerifiedProduct
{
    public string productId;
    public string[] validationData;
}

public class IAPAgent
{
    const string PRICE = "$0.99";

    public static IAPAgent Instance { get; } = new IAPAgent();

    /// <summary>Test only: the next purchase is paid (answers OK with a verified product), once.</summary>
    internal bool m_payNextPurchase;

    public void init(Action<IAPCode, string> callback)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            callback(IAPCode.INTERNET_CONNECTION, "No connection");
        else
            callback(IAPCode.OK, null);
    }

    public void setUserId(string userId)
    {
        Debug.Log("[IAP] user " + userId);
    }

    /// <summary>
    /// The catalogue is the shop's own list of store items (its m_items whose isIAP is set), each at one plain
    /// price: the product ids are not copied into this file. Nothing is owned.
    /// </summary>
    public void requestIAPProduct(Action<IAPCode, string, List<IAPProduct>, List<IAPVerifiedProduct>> callback)
    {
        List<IAPProduct> products = new List<IAPProduct>();
        foreach (ShopItem item in ManagerBase<ShopManager>.Instance.m_items)
        {
            if (item.isIAP)
                products.Add(new IAPProduct { m_id = item.identifier, m_price = PRICE });
        }
        callback(IAPCode.OK, null, products, new List<IAPVerifiedProduct>());
    }

    public void purchaseItem(string productId, Action<IAPCode, string, IAPVerifiedProduct> callback)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            callback(IAPCode.INTERNET_CONNECTION, "No connection", null);
        }
        else if (m_payNextPurchase)
        {
            m_payNextPurchase = false;
            Debug.Log("[IAP] paid " + productId);
            callback(IAPCode.OK, null, new IAPVerifiedProduct { productId = productId, validationData = new string[0] });
        }
        else
        {
            Debug.Log("[IAP] not paid " + productId);
            callback(IAPCode.NOT_PAID, "Not paid: this store takes no money", null);
        }
    }

    public void confirmPurchase(string productId)
    {
        Debug.Log("[IAP] confirmed " + productId);
    }

    public void restorePurchases(Action<IAPCode, string, List<IAPVerifiedProduct>> callback)
    {
        callback(IAPCode.OK, null, new List<IAPVerifiedProduct>());
    }
}
