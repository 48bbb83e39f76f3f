/*
 * Fills one chat-line Text, either as a player message or as a system notification, and reports
 * its height in world units. Player messages use a fixed rich-text pattern. Notifications pick a
 * localized template by chat type and pass it the member name, timestamp and colour codes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatTextObj : MonoBehaviour
{
    public Text m_text;

    public float Height
    {
        get
        {
            // preferredHeight is in UI pixels; dividing by PixelPerMeter gives world units, so 48
            // px at 100 px per metre is 0.48.
            return m_text.preferredHeight / MainCameraSystem.PixelPerMeter;
        }
    }

    public void DisplayNormalTxt(string text, string memberId, string memberName, int positionType, string timeStamp)
    {
        gameObject.SetActive(true);
        // Placeholders: {0} timestamp, {1} member name, {2} message, {3} name colour, {4}
        // timestamp colour.
        string toBeFormat = "<color=#{4}>[{0}]</color> <color=#{3}>{1}</color>: {2}";

        // Position type 0 draws the name purple; every other value draws it blue.
        if (positionType == 0)
        {
            m_text.text = string.Format(toBeFormat, timeStamp, memberName, text,
                FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatPurple),
                FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatLightGray));
        }
        else
        {
            m_text.text = string.Format(toBeFormat, timeStamp, memberName, text,
                FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatBlue),
                FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatLightGray));
        }
    }

    public void DisplayNotification(ChatObj chatObj)
    {
        gameObject.SetActive(true);
        GuildManager.CHAT_TYPE type = chatObj.m_chatType;
        string memberName = chatObj.m_memberName;
        string timestamp = chatObj.TimeStamp;

        if (type == GuildManager.CHAT_TYPE.KickMember)
        {
            // Kick, join, leave and boss-fight templates take the name, then the timestamp, then
            // the grey colour code.
            m_text.text = string.Format(Language.Get("ui_popup_guildchat_kicked", "Guild"), memberName, timestamp, FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatLightGray));
        }
        else if (type == GuildManager.CHAT_TYPE.JoinGuild)
        {
            m_text.text = string.Format(Language.Get("ui_popup_guildchat_joined", "Guild"), memberName, timestamp, FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatLightGray));
        }
        else if (type == GuildManager.CHAT_TYPE.LeaveGuild)
        {
            m_text.text = string.Format(Language.Get("ui_popup_guildchat_leave", "Guild"), memberName, timestamp, FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatLightGray));
        }
        else if (type == GuildManager.CHAT_TYPE.FightGuildBoss)
        {
            m_text.text = string.Format(Language.Get("ui_popup_guildchat_bossfight", "Guild"), memberName, timestamp, FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatLightGray));
        }
        else if (type == GuildManager.CHAT_TYPE.PassLeader ||
                type == GuildManager.CHAT_TYPE.InterimLeaderPromoted)
        {
            // Leader changes pass a green code before the grey one.
            m_text.text = string.Format(Language.Get("ui_popup_guildchat_leaderpass", "Guild"), memberName, timestamp, FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatGreen), FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatLightGray));
        }
        else if (type == GuildManager.CHAT_TYPE.GuildTrophyGained)
        {
            // This template gets no member name, so the timestamp is argument 0.
            m_text.text = string.Format(Language.Get("ui_popup_guildchat_trophygained", "Guild"), timestamp, FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatLightGray));
        }
        else if (type == GuildManager.CHAT_TYPE.WarnMissingLeader)
        {
            string[] leaderNames = chatObj.m_notificationArray;
            // Only the first name in m_notificationArray is used, so the array must hold at least
            // one entry. Chat types not listed here keep the previous text, though the object is
            // still activated.
            m_text.text = string.Format(Language.Get("ui_popup_guildchat_leadermiss", "Guild"), timestamp, leaderNames[0], FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatGreen), FontColorManager.GetColorCodeUnity(FONT_COLOR_TYPE.GuildChatLightGray));
        }
    }
}
