/*
 * A detail pop-up for one event dress. It shows the dress's name, spine preview, description and
 * first stat, along with the player's gem and cam-point balances. SetViewType must be called
 * before Open, because Open and Focus read m_dress and m_instaDressData. An owned dress hides the
 * button group and shortens the background. Otherwise a single big redeem button appears when the
 * cam points cover the price, or else a redeem button plus a buy-now button that charges gems and
 * passes a reduced cam-point amount. Both purchases go through the mission's BuyDress and switch
 * to the avatar reward pop-up.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class InstaDressDetailUI : PopUpBase
{
    [Header("Top Panel")]
    public IconText m_camPointTxt;
    public IconText m_playerGemTxt;

    [Header("General")]
    public tk2dSlicedSprite m_bgSlicedSprite;

    [Header("Main Panel")]
    public tk2dTextMesh m_dressNameTxt;
    public IconText m_favCountTxt;
    public SkeletonAnimation m_dressSpineAnim;
    public SkeletonAnimation m_headDressSpineAnim;
    public GameObject m_ownedTxt;
    public tk2dTextMesh m_dressDesc;
    public tk2dSprite m_statIconSprite;
    public tk2dTextMesh m_statNameTxt;
    public IconText m_statIconTxt;

    [Header("ButtonPanel")]
    public GameObject m_buttonGroup;
    public ShopButton m_redeemButton;
    public ShopButton m_bigRedeemButton;
    public ShopButton m_buyNowButton;
    public IconText m_buyNowGemIconTxt;

    //GENERAL
    Dress m_dress;
    /// <summary>
    /// Holds the per-type cam-point prices read through GetCost with the dress type.
    /// </summary>
    InstaDressData m_instaDressData;
    EvtInstaDress m_mission;

    bool m_isGemObtainTxtAnimating;

    public override void Init()
    {
        if (MonoSingleton<GameEventManager>.Instance.CheckEventIsActiveBeforeGracePeriod("INSTA_DRESS_2018") == false)
        {
            Destroy(gameObject);
            return;
        }

        m_buyNowButton.Init();
        m_redeemButton.Init();
        m_bigRedeemButton.Init();

        EventMission evMission = null;
        ManagerBase<EventMissionManager>.Instance.GetEventMission(EventMissionManager.EVENT_MISSION_TYPE.EvtInstaDress, out evMission);
        if (evMission != null)
        {
            m_mission = (EvtInstaDress)evMission;
        }

        gameObject.SetActive(false);
    }

    public override void Open()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN);

        gameObject.SetActive(true);

        UpdatePlayerGemAvailable();
        UpdateCamPointsAvailable();
        UpdateMainContent();
        // Owned dresses get a 558-high background with no buttons; unowned ones get 670 and
        // refreshed buttons.
        if (m_dress.m_owned == true)
        {
            m_bgSlicedSprite.SetDimensionY(550 + 8);
            m_buttonGroup.SetActive(false);
        }
        else
        {
            m_bgSlicedSprite.SetDimensionY(670);
            UpdateButtonContent();
        }

        // Pairs with the unsubscribe in Close; each Open without a Close would add another
        // handler.
        ManagerBase<PlayerManager>.Instance.m_gemObtained += UpdateGemUsed;
    }

    /// <summary>
    /// Repeats Open's refresh so balances, ownership and buttons are current when a stacked pop-up
    /// returns focus.
    /// </summary>
    public override void Focus()
    {
        UpdatePlayerGemAvailable();
        UpdateCamPointsAvailable();
        UpdateMainContent();
        if (m_dress.m_owned == true)
        {
            m_bgSlicedSprite.SetDimensionY(550 + 8);
            m_buttonGroup.SetActive(false);
        }
        else
        {
            m_bgSlicedSprite.SetDimensionY(670);
            UpdateButtonContent();
        }
    }

    public override bool Close()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_CLOSE);

        gameObject.SetActive(false);

        ManagerBase<PlayerManager>.Instance.m_gemObtained -= UpdateGemUsed;

        return true;
    }

    /// <summary>
    /// Resolves the player's Dress from the id and type in dressData, so ownership comes from the
    /// avatar manager rather than from the data passed in.
    /// </summary>
    public void SetViewType(InstaDressData instaDressData, DressData dressData)
    {
        //These are used to set the view type of the pop up
        m_dress = ManagerBase<AvatarManager>.Instance.GetDress(dressData.m_id, dressData.m_dressType);
        m_instaDressData = instaDressData;
    }

    void UpdateGemUsed()
    {
        UpdatePlayerGemAvailable(true);
    }

    void UpdatePlayerGemAvailable(bool animate = false)
    {
        if (animate == true && m_isGemObtainTxtAnimating == false)
        {
            Vector3 punch = new Vector3(1.2f, 1.2f, 1);
            m_playerGemTxt.transform.DOPunchScale(punch, 0.3f, 0, 1f).OnComplete(delegate
            {
                m_isGemObtainTxtAnimating = false;
            });
            m_isGemObtainTxtAnimating = true;
        }

        m_playerGemTxt.SetText(ManagerBase<PlayerManager>.Instance.m_displayGem.ToString(), true);
    }

    void UpdateCamPointsAvailable()
    {
        m_camPointTxt.SetText(m_mission.m_playerCamPoints.ToString(), true);
    }

    void UpdateButtonContent()
    {
        
        m_buttonGroup.SetActive(true);
        // The threshold is inclusive: with a price of 100, exactly 100 points already shows the
        // single big redeem button.
        if (m_mission.m_playerCamPoints >= m_instaDressData.GetCost(m_dress.m_dressData.m_dressType))
        {
            m_bigRedeemButton.gameObject.SetActive(true);
            m_redeemButton.gameObject.SetActive(false);
            m_buyNowButton.gameObject.SetActive(false);

            UpdateBigRedeemButton();
        }
        else
        {
            m_bigRedeemButton.gameObject.SetActive(false);
            m_redeemButton.gameObject.SetActive(true);
            m_buyNowButton.gameObject.SetActive(true);

            UpdateBuyNowButton();
            UpdateRedeemButton();
        }
    }

    /// <summary>
    /// The text shows cam points after the gem discount, and the icon shows the gem price. Example:
    /// a price of 100 with a gem cost of 40 gives 100 - 20 = 80; a gem cost of 300 gives -50, which
    /// is clamped to 0.
    /// </summary>
    void UpdateBuyNowButton()
    {
        int value = m_instaDressData.GetCost(m_dress.m_dressData.m_dressType);
        int cost = m_mission.GetBuyNowDiamondCost(m_instaDressData.GetCost(m_dress.m_dressData.m_dressType));
        // Integer division halves the gem cost rounding down, so a gem cost of 41 takes 20 points
        // off.
        value -= cost / 2;

        if (value < 0)
        {
            value = 0;
        }

        m_buyNowButton.SetText(value.ToString(), true);
        m_buyNowGemIconTxt.SetText(cost.ToString(), true);
    }

    void UpdateBigRedeemButton()
    {
        int cost = m_instaDressData.GetCost(m_dress.m_dressData.m_dressType);

        m_bigRedeemButton.SetText(cost.ToString(), true);
        m_bigRedeemButton.EnableButton(true);
    }

    void UpdateRedeemButton()
    {
        int cost = m_instaDressData.GetCost(m_dress.m_dressData.m_dressType);

        m_redeemButton.SetText(cost.ToString(), true);
        // This only runs in the branch where points are below the price, so there the button is
        // always shown disabled.
        m_redeemButton.EnableButton(m_mission.m_playerCamPoints >= cost);
    }

    void UpdateMainContent()
    {
        m_dressNameTxt.text = m_dress.m_dressData.Name;
        m_favCountTxt.SetText(string.Format(Language.Get("ui_textformat_totalowned", "Game"), m_mission.GetFavCount(m_dress)), true); ;
        //Control the anim
        SkeletonAnimation dressAnim = null;
        if (m_dress.m_dressData.m_dressType == DressData.DRESS_TYPE.Body)
        {
            dressAnim = m_dressSpineAnim;
            m_dressSpineAnim.gameObject.SetActive(true);
            m_headDressSpineAnim.gameObject.SetActive(false);
        }
        else if (m_dress.m_dressData.m_dressType == DressData.DRESS_TYPE.Head)
        {
            dressAnim = m_headDressSpineAnim;
            m_dressSpineAnim.gameObject.SetActive(false);
            m_headDressSpineAnim.gameObject.SetActive(true);
        }
        ManagerBase<AvatarManager>.Instance.SetSkin(dressAnim, m_dress.m_dressData);
        m_ownedTxt.SetActive(m_dress.m_owned);

        m_dressDesc.text = m_dress.m_dressData.Description;
        // Only the first entry of m_statList is shown, so every dress is expected to have at least
        // one stat.
        m_statIconSprite.SetSprite(Stat.GetIconType(m_dress.m_dressData.m_statList[0].type));
        string descTxt = string.Format("{0} {1}", m_dress.GetBaseStat1AmountFormat, Stat.GetShortDescriptionFormat(m_dress.m_dressData.m_statList[0].type));

        m_statIconTxt.SetText(descTxt, true);

    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }

    public void OnClickRedeem()
    {
        int cost = m_instaDressData.GetCost(m_dress.m_dressData.m_dressType);
        // The balance is checked again at click time, since the buttons were laid out when the
        // pop-up opened or regained focus.
        if (m_mission.m_playerCamPoints >= cost)
        {
            ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.PURCHASE_PREMIUM_ITEM);

            // The full cam-point price is passed with the flag false; the buy-now path passes the
            // reduced amount with true.
            m_mission.BuyDress(m_dress.m_dressData, cost, false);
            ManagerBase<StageManagerUI>.Instance.DisplayAvatarRewardUI(m_dress.m_dressData.m_id, m_dress.m_dressData.m_dressType, AvatarRewardUI.DISPLAY_TYPE.Obtain, null, StageManagerUI.POP_STYLE.Switch);
        }
        else
        {
            ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.STORE_CANTBUY);
        }
    }

    public void OnClickBuyNow()
    {
        // Repeats UpdateBuyNowButton's arithmetic so the amounts charged match the amounts
        // displayed.
        int value = m_instaDressData.GetCost(m_dress.m_dressData.m_dressType);
        int cost = m_mission.GetBuyNowDiamondCost(m_instaDressData.GetCost(m_dress.m_dressData.m_dressType));
        value -= cost / 2;

        if (value < 0)
        {
            value = 0;
        }

        // Only the gem balance is checked here; the cam-point balance is not compared on this
        // path.
        if (ManagerBase<PlayerManager>.Instance.m_gem >= cost)
        {
            ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.PURCHASE_PREMIUM_ITEM);

            // Gems are taken before BuyDress runs.
            ManagerBase<PlayerManager>.Instance.AddGems(-cost, true);
            m_mission.BuyDress(m_dress.m_dressData, value, true);
            ManagerBase<StageManagerUI>.Instance.DisplayAvatarRewardUI(m_dress.m_dressData.m_id, m_dress.m_dressData.m_dressType, AvatarRewardUI.DISPLAY_TYPE.Obtain, null, StageManagerUI.POP_STYLE.Switch);
        }
        else
        {
            // The shortfall shown to the player; for example a cost of 60 with 45 gems gives 15.
            int difference = cost - ManagerBase<PlayerManager>.Instance.m_gem;

            ManagerBase<StageManagerUI>.Instance.DisplayNotEnoughGemPopUp(difference, StageManagerUI.POP_STYLE.SwitchKeep);
        }

    }
}
