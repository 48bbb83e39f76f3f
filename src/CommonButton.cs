using UnityEngine;

/// <summary>
/// A button with a label; when disabled it takes no touches and shows greyed.
/// </summary>
public class CommonButton : ButtonBase
{
    public tk2dTextMesh m_text;
    public tk2dSprite m_sprite;
    public bool m_isEnabled = true;

    public void EnableButton(bool flag)
    {
        m_isEnabled = flag;
        m_boxCollider.enabled = flag;
        m_sprite.color = flag ? Color.white : Color.gray;
    }

    public void SetText(string text)
    {
        m_text.text = text;
    }
}
