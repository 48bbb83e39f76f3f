/// <summary>
/// StageManagerUI's part for gifts and the Insta Dress event: the gift pop-up, the event's button, screen,
/// intro and pop-ups.
/// </summary>
public partial class StageManagerUI
{
    public GiftUI m_giftUI;
    public InstaDressButtonUI m_instaDressButtonUI;
    public InstaDressUI m_instaDressUI;
    public InstaDressIntroOverlay m_instaDressIntroOverlay;
    public InstaDressAdsUI m_instaDressAdsUI;
    public InstaDressCamUpgradePopUp m_instaDressCamUpgradePopUp;
    public InstaDressCamUpgDiscoverPopUp m_instaDressCamUpgDiscoverPopUp;
    public InstaDressDetailUI m_instaDressDetailUI;

    public void DisplayGiftUI(POP_STYLE style, GiftData gift)
    {
        m_giftUI.SetGift(gift);
        DisplayPopUp(m_giftUI, style);
    }

    public void DisplayInstaDressButtonUI(bool show)
    {
        m_instaDressButtonUI.SetActive(show);
    }

    public void DisplayInstaDressUI(POP_STYLE style)
    {
        DisplayPopUp(m_instaDressUI, style);
    }

    public void DisplayInstaDressIntroOverlay()
    {
        DisplayPopUp(m_instaDressIntroOverlay, POP_STYLE.Stack);
    }

    public void DisplayInstaDressAdsUI()
    {
        DisplayPopUp(m_instaDressAdsUI, POP_STYLE.Stack);
    }

    public void DisplayInstaDressCamUpgradePopUp(POP_STYLE style)
    {
        DisplayPopUp(m_instaDressCamUpgradePopUp, style);
    }

    public void DisplayInstaDressCamUpgradeDiscoverPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_instaDressCamUpgDiscoverPopUp, style);
    }

    public void DisplayInstaDressDetailUI(InstaDressData instaDressData, DressData dressData, POP_STYLE style)
    {
        m_instaDressDetailUI.SetViewType(instaDressData, dressData);
        DisplayPopUp(m_instaDressDetailUI, style);
    }
}
