/// <summary>
/// A guild as the server keeps it: its name, greeting, how players join, and its emblem
/// ([icon, frame, icon colour, frame colour], ids from 1).
/// </summary>
public class Guild
{
    public enum INVITE_TYPE
    {
        Automatic,
        LeaderApproval
    }

    public string m_guildId;
    public string m_guildName;
    public string m_greeting;
    public INVITE_TYPE m_inviteType;
    public int[] m_emblemData = { 1, 1, 1, 1 };

    public string InvitationTypeTxt
    {
        get
        {
            string key = m_inviteType == INVITE_TYPE.Automatic ? "ui_edit_invite_automatic" : "ui_edit_invite_approval";
            return Language.Get(key, "Guild");
        }
    }

    public void ChangeEmblemIcon(int id)
    {
        m_emblemData[0] = id;
    }

    public void ChangeEmblemFrame(int id)
    {
        m_emblemData[1] = id;
    }

    public void ChangeEmblemIconColor(int id)
    {
        m_emblemData[2] = id;
    }

    public void ChangeEmblemFrameColor(int id)
    {
        m_emblemData[3] = id;
    }
}
