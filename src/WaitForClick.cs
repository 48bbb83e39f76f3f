using UnityEngine;

/// <summary>
/// Waits in a coroutine until the UI item is clicked.
/// </summary>
public class WaitForClick : CustomYieldInstruction
{
    readonly tk2dUIItem m_item;
    bool m_clicked;

    public WaitForClick(tk2dUIItem item)
    {
        m_item = item;
        m_item.OnClick += OnClick;
    }

    public override bool keepWaiting
    {
        get { return !m_clicked; }
    }

    void OnClick()
    {
        m_clicked = true;
        m_item.OnClick -= OnClick;
    }
}
