/// <summary>
/// StageManagerUI's prestige and auto-creature pieces: the rebirth's preview, overlay and gem store,
/// the queen's profile, the lantern offer and the creature detail.
/// </summary>
public partial class StageManagerUI
{
    public PrestigeDetailUI m_prestigeDetailUI;
    public PrestigeOverlayUI m_prestigeOverlay;
    public PrestigeStorePopUp m_prestigeStorePopUp;
    public QueenyDetailUI m_queenyDetailUI;
    public LumiLanternPremiumPopUp m_lumiLanternPremiumPopUp;
    public AutoCreatureDetailUI m_autoCreatureDetailUI;

    public void DisplayPrestigeDetailUI(POP_STYLE style)
    {
        DisplayPopUp(m_prestigeDetailUI, style);
    }

    /// <summary>The prestige button: the preview of the rebirth.</summary>
    public void OnClickPrestigeButton()
    {
        DisplayPrestigeDetailUI(POP_STYLE.Stack);
    }

    /// <summary>Shows the rebirth overlay: show is true for a new rebirth (blessings rolled), false for one loaded from a save.</summary>
    public void DisplayPrestigeOverlay(bool show)
    {
        m_prestigeOverlay.Open(show);
    }

    public void DisplayPrestigeStorePopUP(int cost)
    {
        m_prestigeStorePopUp.SetCost(cost);
        DisplayPopUp(m_prestigeStorePopUp, POP_STYLE.Stack);
    }

    public void DisplayQueenyDetailUI(POP_STYLE style)
    {
        DisplayPopUp(m_queenyDetailUI, style);
    }

    public void DisplayLumiLanternPremiumPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_lumiLanternPremiumPopUp, style);
    }

    public void DisplayAutoCreatureDetailUI(AutoCreatureSlot slot, POP_STYLE style)
    {
        m_autoCreatureDetailUI.SetSlot(slot);
        DisplayPopUp(m_autoCreatureDetailUI, style);
    }

    /// <summary>A rebirth starts: the pop-ups close and the fight's bars and buttons hide.</summary>
    public void PrestigeReset()
    {
        CloseAllPopUp();
        DisplayHealthBar(false);
        DisplayBossTimer(false);
        DisplayBossButton(false);
    }
}
