/// <summary>
/// The gift pop-up: the gift's message and what it holds. Claim gives it through the gift manager (its
/// reward coroutine, started by name as Unity starts a private one), removes it and saves; the gift button
/// then shows whether gifts are left.
/// </summary>
public class GiftUI : PopUpBase
{
    public tk2dTextMesh m_messageTxt;
    public tk2dTextMesh m_contentTxt;

    GiftData m_gift;

    public void SetGift(GiftData gift)
    {
        m_gift = gift;
    }

    public override void Open()
    {
        base.Open();

        m_messageTxt.text = Language.Get(m_gift.m_messageKey);
        string content = "";
        foreach (GiftItemData item in ManagerBase<GiftManager>.Instance.ConvertStringToGiftItemData(m_gift.m_giftData))
        {
            // A dress gift's amount is the dress id (GiftManager.RewardGift).
            content += item.m_type == GiftData.GIFT_TYPE.Dress
                ? ManagerBase<AvatarManager>.Instance.GetDress(item.m_amount, DressData.DRESS_TYPE.Body).m_dressData.Name
                : item.m_type + " x" + item.m_amount;
            content += "\n";
        }
        m_contentTxt.text = content.TrimEnd();
    }

    public void OnClickClaim()
    {
        GiftManager giftManager = ManagerBase<GiftManager>.Instance;
        giftManager.StartCoroutine("PromptGiftClaimed", m_gift);
        giftManager.ConfirmClaim(m_gift);
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
        // The gift button's glow follows the gifts that are left.
        ManagerBase<StageManagerUI>.Instance.m_preRegisterGiftButtonUI.Open();
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
