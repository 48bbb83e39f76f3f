/// <summary>
/// The guild button: opens the guild screen with the guild read again from the server.
/// </summary>
public class GuildButtonUI : ButtonBase
{
    public ReminderUIScript m_reminder;

    public void Display(bool flag, bool reminder)
    {
        gameObject.SetActive(flag);
        if (reminder)
        {
            m_reminder.ActivateReminder();
        }
        else
        {
            m_reminder.DeactivateReminder();
        }
    }

    public void OnClick()
    {
        m_reminder.DeactivateReminder();
        if (ManagerBase<GuildManager>.Instance.LoadGuild())
        {
            ManagerBase<StageManagerUI>.Instance.DisplayGuildUI(StageManagerUI.POP_STYLE.Stack);
        }
        else
        {
            ManagerBase<StageManagerUI>.Instance.DisplayNoInternetPopUp(StageManagerUI.POP_STYLE.Stack);
        }
    }
}
