/// <summary>
/// The flying bonuses' and seasonal events' part of the UI: the live-ops button and bonus pop-up, the
/// event buttons, and the Rio Carnival and Evmevan Day pop-ups.
/// </summary>
public partial class StageManagerUI
{
    public LiveOpsButtonUI m_liveOpsButtonUI;
    public LiveOpsBonusPopUp m_liveOpsBonusPopUp;
    public EventPointButtonUI m_rioCarnivalButtonUI;
    public EventPointButtonUI m_thanksGivingButtonUI;
    public EventPointButtonUI m_evmevanDayButtonUI;
    public RioCarnivalMainPopUp m_rioCarnivalMainPopUp;
    public RioCarnivalDetailPopUp m_rioCarnivalDetailPopUp;
    public EvmevanDayConvertTokenPopUp m_evmevanDayConvertTokenPopUp;

    public void DisplayLiveOpsButtonUI(bool display, bool animate)
    {
        m_liveOpsButtonUI.SetActive(display, animate);
    }

    public void DisplayLiveOpsBonusPopUp(LiveOpsMiniGame miniGame, int multiplier)
    {
        m_liveOpsBonusPopUp.SetBonus(miniGame, multiplier);
        DisplayPopUp(m_liveOpsBonusPopUp, POP_STYLE.Stack);
    }

    public void DisplayRioCarnivalMainPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_rioCarnivalMainPopUp, style);
    }

    public void DisplayRioCarnivalDetailUI(RioCarnivalDressData data, DressData dressData)
    {
        m_rioCarnivalDetailPopUp.SetDress(m_rioCarnivalMainPopUp.m_eventMission, data, dressData);
        DisplayPopUp(m_rioCarnivalDetailPopUp, POP_STYLE.Stack);
    }

    public void DisplayEvmevanDayConvertTokenPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_evmevanDayConvertTokenPopUp, style);
    }
}
