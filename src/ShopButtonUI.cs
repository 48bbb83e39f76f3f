using DG.Tweening;
using UnityEngine;

/// <summary>
/// The stage screen's shop button: opens the shop; its reminder tells of a free daily chest.
/// </summary>
public class ShopButtonUI : ButtonBase
{
    public ReminderUIScript m_reminder;

    public override void Init()
    {
        base.Init();
        m_reminder.DeactivateReminder();
    }

    /// <summary>Shows or hides the button; animated, it scales in.</summary>
    public void Show(bool show, bool animate)
    {
        gameObject.SetActive(show);
        if (show && animate)
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, 0.5f);
        }
    }

    public void SetReminder(bool flag)
    {
        if (flag)
        {
            m_reminder.ActivateReminder();
        }
        else
        {
            m_reminder.DeactivateReminder();
        }
    }

    //tk2d use
    public void OnClick()
    {
        ManagerBase<StageManagerUI>.Instance.DisplayPopUp(ManagerBase<StageManagerUI>.Instance.m_shopUI, StageManagerUI.POP_STYLE.Stack);
    }
}
