/// <summary>
/// The pause menu; its quest entry carries a reminder mark when the quests changed.
/// </summary>
public class PauseMenuUIPopUp : PopUpBase
{
    public ReminderUIScript m_questReminder;

    public void ActivateQuestReminder()
    {
        m_questReminder.ActivateReminder();
    }
}
