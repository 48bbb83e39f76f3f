using System;

/// <summary>
/// A line of the guild chat: a member's message (Normal) or a guild notice, with who wrote it and when.
/// </summary>
public class ChatObj
{
    public GuildManager.CHAT_TYPE m_chatType;
    public string m_memberId;
    public string m_memberName;
    public int m_positionType;
    public string m_text;
    public string[] m_notificationArray;
    public DateTime m_time;

    public string TimeStamp
    {
        get { return m_time.ToLocalTime().ToString("HH:mm"); }
    }
}
