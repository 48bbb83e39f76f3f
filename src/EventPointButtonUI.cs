using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The map button of a seasonal event (Rio Carnival, Thanksgiving, Evmevan Day): shows the event's
/// points, punches when a point flies into it, and opens the event's screen when it has one.
/// </summary>
public class EventPointButtonUI : ButtonBase
{
    public tk2dTextMesh m_pointTxt;

    private Func<int> m_getPoints;
    private Action m_onClick;
    private Tween m_punchTween;

    public override void Init()
    {
        base.Init();
        gameObject.SetActive(false);
    }

    public void Show(Func<int> getPoints, Action onClick)
    {
        m_getPoints = getPoints;
        m_onClick = onClick;
        transform.position = ManagerBase<StageManagerUI>.Instance.m_leftPanel.GetNextEmergePosition(gameObject);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (m_getPoints != null)
            m_pointTxt.text = m_getPoints().ToString();
    }

    public void OnClick()
    {
        if (m_onClick != null)
            m_onClick();
    }

    public void OnReceivePoint()
    {
        if (m_punchTween == null)
        {
            m_punchTween = transform.DOPunchScale(new Vector3(1.05f, 1.05f, 1f), 0.3f, 3, 1f).OnComplete(() =>
            {
                m_punchTween = null;
            });
        }
    }
}
