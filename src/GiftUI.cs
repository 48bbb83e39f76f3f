/// <summary>
/// The gift pop-up: the gift's message and what it holds. Claim gives it through the gift manager (its
/// reward coroutine, started by name as Unity starts a private one), removes it and saves.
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
            content += item.m_type + " x" + item.m_amount + "\n";
        m_contentTxt.text = content.TrimEnd();
    }

    public void OnClickClaim()
    {
        GiftManager giftManager = ManagerBase<GiftManager>.Instance;
        giftManager.StartCoroutine("PromptGiftClaimed", m_gift);
        giftManager.ConfirmClaim(m_gift);
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
