using DG.Tweening;
using UnityEngine;

/// <summary>
/// The stage screen's button of a limited-time offer (m_itemKey): shows the time left, opens the offer, and
/// goes away when the offer ends or is bought.
/// </summary>
public class LimitedOfferButtonUI : ButtonBase
{
    public string m_itemKey;
    public tk2dTextMesh m_timerText;

    /// <summary>A started offer is open until its time ends or it is bought (or its premium is owned).</summary>
    public static bool IsOfferOpen(string itemKey)
    {
        LimitedTimeIAP offer = ManagerBase<ShopManager>.Instance.GetLimitedTimeIAP(itemKey);
        if (offer == null || offer.m_bought || offer.IsTimeEnds)
        {
            return false;
        }
        PremiumShopItem premium = offer.m_data.m_shopItem as PremiumShopItem;
        return premium == null || premium.m_purchaseEnableDelegate();
    }

    public static string FormatTime(float seconds)
    {
        System.TimeSpan time = System.TimeSpan.FromSeconds(Mathf.Ceil(seconds));
        return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }

    /// <summary>An offer still open from the last session shows its button again.</summary>
    public override void Init()
    {
        base.Init();
        gameObject.SetActive(IsOfferOpen(m_itemKey));
    }

    public void Show(bool show, bool animate)
    {
        gameObject.SetActive(show && IsOfferOpen(m_itemKey));
        if (gameObject.activeSelf && animate)
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, 0.5f);
        }
    }

    void Update()
    {
        if (!IsOfferOpen(m_itemKey))
        {
            gameObject.SetActive(false);
            return;
        }
        m_timerText.text = FormatTime(ManagerBase<ShopManager>.Instance.GetLimitedTimeIAP(m_itemKey).m_timerDuration.GetDuration());
    }

    //tk2d use
    public void OnClick()
    {
        ManagerBase<StageManagerUI>.Instance.m_limitedOfferPopUp.SetOffer(m_itemKey);
        ManagerBase<StageManagerUI>.Instance.DisplayPopUp(ManagerBase<StageManagerUI>.Instance.m_limitedOfferPopUp, StageManagerUI.POP_STYLE.Stack);
    }
}
