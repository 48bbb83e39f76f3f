/// <summary>
/// The guild's part of the stage UI: the guild button, the guild screen and the guild boss result.
/// </summary>
public partial class StageManagerUI
{
    public GuildButtonUI m_guildButtonUI;
    public GuildMainUI m_guildMainUI;
    public GuildBossVictoryPopUp m_guildBossVictoryPopUp;

    public void DisplayGuildButtonUI(bool flag, bool reminder)
    {
        m_guildButtonUI.Display(flag, reminder);
    }

    public void DisplayGuildUI(POP_STYLE style)
    {
        DisplayPopUp(m_guildMainUI, style);
    }

    public void DisplayGuildBossVictoryPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_guildBossVictoryPopUp, style);
    }
}
