using UnityEngine;

/// <summary>
/// A text with an icon beside it (a price, a currency amount).
/// </summary>
public class IconText : MonoBehaviour
{
    public tk2dTextMesh m_text;
    public tk2dSprite m_icon;

    /// <summary>Sets the text; resize moves the icon to stay beside a longer or shorter text.</summary>
    public void SetText(string text, bool resize = false)
    {
        m_text.text = text;
        if (resize)
            m_icon.transform.SetLocalPositionX(m_text.transform.localPosition.x - 0.5f * text.Length - 0.5f);
    }
}
