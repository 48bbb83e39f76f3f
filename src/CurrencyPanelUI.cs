using DG.Tweening;
using UnityEngine;

/// <summary>
/// A currency amount in the menu (gems, relics): its icon bounces when the amount grows.
/// </summary>
public class CurrencyPanelUI : IconText
{
    public void AnimateIcon()
    {
        m_icon.transform.DOKill(true);
        m_icon.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f);
    }
}
