/// <summary>
/// The named text colours of the game (FontColorManager).
/// </summary>
public enum FONT_COLOR_TYPE
{
    StatBuffGreen,
    StatBuffBlue,
    DressRoomStatDescription,
    GuildChatBlue,
    GuildChatGreen,
    GuildChatPurple,
    GuildChatLightGray
}
