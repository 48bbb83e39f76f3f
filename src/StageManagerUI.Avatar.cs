/// <summary>
/// The avatar room's part of the UI: its menu button, its pop-up and the dress reward pop-up.
/// </summary>
public partial class StageManagerUI
{
    public AvatarButtonUI m_avatarButtonUI;
    public AvatarPopUp m_avatarPopUp;
    public AvatarRewardUI m_avatarRewardUI;

    public void DisplayAvatarButtonUI(bool show)
    {
        m_avatarButtonUI.gameObject.SetActive(show);
    }

    public void DisplayAvatarPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_avatarPopUp, style);
    }

    /// <summary>Shows the dress in the reward pop-up; onClose runs when the pop-up closes.</summary>
    public void DisplayAvatarRewardUI(int id, DressData.DRESS_TYPE type, AvatarRewardUI.DISPLAY_TYPE displayType, Callback onClose, POP_STYLE style)
    {
        DisplayPopUp(m_avatarRewardUI, style);
        m_avatarRewardUI.SetReward(id, type, displayType, onClose);
    }
}
