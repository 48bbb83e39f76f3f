/*
 * Keeps the event, the outfit set and the looked-up dress from SetDress in three fields that Open,
 * Focus and OnClickRedeem all read. Focus fills every text, the skin preview and the redeem button
 * from them, so calling it again refreshes the feather count and owned state. Redeeming checks
 * again before spending, then switches to the reward pop-up.
 */
using Spine.Unity;
using UnityEngine;

/// <summary>
/// One Rio Carnival outfit: its name, description, popularity and price in feathers; redeeming it
/// spends the feathers and gives the dress. SetDress runs before Open.
/// </summary>
public class RioCarnivalDetailPopUp : PopUpBase
{
    public IconText m_featherTxt;
    public tk2dTextMesh m_dressNameTxt;
    public tk2dTextMesh m_dressDescTxt;
    public IconText m_favCountTxt;
    public SkeletonAnimation m_dressSpineAnim;
    public GameObject m_ownedTxt;
    public ShopButton m_redeemButton;
    public ButtonBase m_closeBtn;

    private EvtRioCarnival m_eventMission;
    private RioCarnivalDressData m_data;
    private Dress m_dress;

    public void SetDress(EvtRioCarnival eventMission, RioCarnivalDressData data, DressData dressData)
    {
        m_eventMission = eventMission;
        m_data = data;
        // The dress is looked up by id and type; Focus and OnClickRedeem read its m_owned flag.
        m_dress = ManagerBase<AvatarManager>.Instance.GetDress(dressData.m_id, dressData.m_dressType);
    }

    public override void Open()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN);
        gameObject.SetActive(true);
        Focus();
    }

    public override void Focus()
    {
        // The price depends on the piece: GetCost gives the body cost for a body dress and the
        // head cost for any other type.
        int cost = m_data.GetCost(m_dress.m_dressData);
        m_featherTxt.SetText(m_eventMission.m_feathers.ToString(), true);
        m_dressNameTxt.text = m_dress.m_dressData.Name;
        m_dressDescTxt.text = m_dress.m_dressData.Description;
        m_favCountTxt.SetText(string.Format(Language.Get("ui_textformat_totalowned", "Game"), m_eventMission.GetFavCount(m_dress)), true);
        ManagerBase<AvatarManager>.Instance.SetSkin(m_dressSpineAnim, m_dress.m_dressData);
        m_ownedTxt.SetActive(m_dress.m_owned);
        m_redeemButton.gameObject.SetActive(!m_dress.m_owned);
        m_redeemButton.SetText(cost.ToString(), true);
        // Example: with 40 feathers and a cost of 50, an unowned dress shows the button disabled.
        m_redeemButton.EnableButton(m_eventMission.m_feathers >= cost);
    }

    public override bool Close()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_CLOSE);
        return base.Close();
    }

    public void OnClickRedeem()
    {
        int cost = m_data.GetCost(m_dress.m_dressData);
        // The button state set in Focus can be out of date, so both conditions are checked again;
        // either one only plays the can't-buy sound.
        if (m_dress.m_owned || m_eventMission.m_feathers < cost)
        {
            ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.STORE_CANTBUY);
            return;
        }

        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.PURCHASE_PREMIUM_ITEM);
        m_eventMission.BuyDress(m_dress.m_dressData, cost);
        ManagerBase<StageManagerUI>.Instance.DisplayAvatarRewardUI(m_dress.m_dressData.m_id, m_dress.m_dressData.m_dressType, AvatarRewardUI.DISPLAY_TYPE.Obtain, null, StageManagerUI.POP_STYLE.Switch);
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
