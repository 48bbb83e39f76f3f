using UnityEngine;

/// <summary>
/// The banner that announces a boss; it shows for a moment, then hides.
/// </summary>
public class BossWarningUI : MonoBehaviour
{
    public enum BossWarning
    {
        BOSS
    }

    public tk2dTextMesh m_text;
    public float m_showTime = 2f;

    public void Show(BossWarning warning)
    {
        m_text.text = Language.Get("ui_bosswarning_" + warning.ToString().ToLower());
        gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", m_showTime);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
