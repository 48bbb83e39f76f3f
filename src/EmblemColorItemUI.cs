using UnityEngine;

/// <summary>
/// A choice of colour for the emblem's icon, or for its frame (m_isFrame), on the guild's edit page, named by
/// its kind and id.
/// </summary>
public class EmblemColorItemUI : MonoBehaviour
{
    public bool m_isFrame;
    public tk2dSprite m_colorSprite;
    public int m_id;

    private GuildEditPage m_editPage;

    public void Init(GuildEditPage editPage, int id)
    {
        m_editPage = editPage;
        m_id = id;
        name = (m_isFrame ? "FrameColor" : "IconColor") + id;
        m_colorSprite.color = m_isFrame ? GuildSettings.Instance.GetFrameColor(id) : GuildSettings.Instance.GetIconColor(id);
    }

    public void OnClick()
    {
        if (m_isFrame)
        {
            m_editPage.SelectFrameColor(m_id);
        }
        else
        {
            m_editPage.SelectIconColor(m_id);
        }
    }
}
