using UnityEngine;

/// <summary>
/// A bar that fills to a fraction of its full width, with a text over it (monster health, boss timer).
/// </summary>
public class ProgressBarUI : MonoBehaviour
{
    public tk2dSlicedSprite m_fill;
    public tk2dTextMesh m_text;
    public float m_fullWidth = 300f;

    public void SetBar(float fraction, string text)
    {
        m_fill.SetDimensionX(m_fullWidth * Mathf.Clamp01(fraction));
        m_text.text = text;
    }
}
