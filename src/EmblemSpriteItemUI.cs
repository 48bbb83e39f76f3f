using UnityEngine;

/// <summary>
/// A choice of emblem icon, or of frame (m_isFrame), on the guild's edit page, named by its kind and id.
/// </summary>
public class EmblemSpriteItemUI : MonoBehaviour
{
    public bool m_isFrame;
    public tk2dSprite m_colorSprite;
    public int m_id;

    private GuildEditPage m_editPage;

    public void Init(GuildEditPage editPage, int id)
    {
        m_editPage = editPage;
        m_id = id;
        name = (m_isFrame ? "Frame" : "Icon") + id;
        GuildSettings settings = GuildSettings.Instance;
        m_colorSprite.SetSprite(m_isFrame ? settings.m_emblemFrameSpriteList[id - 1] : settings.m_emblemIconSpriteList[id - 1]);
    }

    public void OnClick()
    {
        if (m_isFrame)
        {
            m_editPage.SelectFrame(m_id);
        }
        else
        {
            m_editPage.SelectIcon(m_id);
        }
    }
}
