/*
 * Shows the chat held in GuildManager's chat list as a column of text objects cloned from a hidden
 * sample, one clone per entry, stacked downward from the sample's own position. Opening the page
 * and sending a message both rebuild the column. Sending goes through GuildManager, which adds the
 * line to its list once the server save reports no fault, so the refresh right after shows it.
 * Clones are kept between refreshes and reused by index, and any beyond the current entry count
 * are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The guild's chat: the members' messages and the guild's notices, oldest first, and a field to write.
/// </summary>
public class GuildChatPage : MonoBehaviour, IGuildUI
{
    public InputField m_chatField;
    public ChatTextObj m_chatTextSample;

    private List<ChatTextObj> m_chatTextList = new List<ChatTextObj>();

    public void Init()
    {
        m_chatTextSample.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        m_chatField.text = string.Empty;
        PopulateChat();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OnClickSend()
    {
        // Only an empty field is refused; text made only of spaces is still posted.
        if (m_chatField.text == string.Empty)
        {
            return;
        }

        ManagerBase<GuildManager>.Instance.PostChat(GuildManager.CHAT_TYPE.Normal, m_chatField.text);
        m_chatField.text = string.Empty;
        PopulateChat();
    }

    private void PopulateChat()
    {
        List<ChatObj> chatList = ManagerBase<GuildManager>.Instance.m_chatList;
        Vector3 position = m_chatTextSample.transform.localPosition;
        for (int i = 0; i < chatList.Count; i++)
        {
            // The clone list grows by one whenever the chat has more entries than clones, so index
            // i always has an object. For example, 5 entries and 3 clones add clones 3 and 4.
            if (i == m_chatTextList.Count)
            {
                m_chatTextList.Add(Instantiate(m_chatTextSample, m_chatTextSample.transform.parent));
            }

            ChatTextObj chatText = m_chatTextList[i];
            ChatObj chat = chatList[i];
            if (chat.m_chatType == GuildManager.CHAT_TYPE.Normal)
            {
                chatText.DisplayNormalTxt(chat.m_text, chat.m_memberId, chat.m_memberName, chat.m_positionType, chat.TimeStamp);
            }
            else
            {
                chatText.DisplayNotification(chat);
            }
            chatText.transform.localPosition = position;
            // Each entry sits its own height below the one before it, so entries of different
            // heights stack without gaps.
            position.y -= chatText.Height;
        }

        // Extra clones are hidden rather than destroyed, so a longer chat later can reuse them.
        for (int i = chatList.Count; i < m_chatTextList.Count; i++)
        {
            m_chatTextList[i].gameObject.SetActive(false);
        }
    }
}
