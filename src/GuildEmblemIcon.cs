using UnityEngine;

/// <summary>
/// A guild's emblem: an icon in a frame, each in its colour (ids from 1, as in GuildSettings).
/// </summary>
public class GuildEmblemIcon : MonoBehaviour
{
    public tk2dSprite m_iconSprite;
    public tk2dSprite m_frameSprite;

    public void Init(int icon, int frame, int iconColor, int frameColor)
    {
        GuildSettings settings = GuildSettings.Instance;
        m_iconSprite.SetSprite(settings.m_emblemIconSpriteList[icon - 1]);
        m_iconSprite.color = settings.GetIconColor(iconColor);
        m_frameSprite.SetSprite(settings.m_emblemFrameSpriteList[frame - 1]);
        m_frameSprite.color = settings.GetFrameColor(frameColor);
    }
}
