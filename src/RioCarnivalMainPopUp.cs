using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Rio Carnival shop: the feathers held, the days left, and one row (RioCarnivalItemUI) per outfit
/// set of the event, made from the row template on the first Open.
/// </summary>
public class RioCarnivalMainPopUp : PopUpBase
{
    public IconText m_featherTxt;
    public tk2dTextMesh m_remainingDayTxt;
    public RioCarnivalItemUI m_itemTemplate;
    public Transform m_itemContainer;
    public float m_itemSpacing = 3f;
    public ButtonBase m_closeBtn;

    [HideInInspector] public EvtRioCarnival m_eventMission;
    // True while the row list is dragged, so that a drag does not open an outfit; nothing drags it
    // here (the scroll area stand-in does not scroll), so it stays false.
    [HideInInspector] public bool m_isScrolling;

    private List<RioCarnivalItemUI> m_itemList = new List<RioCarnivalItemUI>();

    public override void Init()
    {
        m_itemTemplate.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public override void Open()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN);
        gameObject.SetActive(true);

        EventMission eventMission;
        ManagerBase<EventMissionManager>.Instance.GetEventMission(EventMissionManager.EVENT_MISSION_TYPE.EvtRioCarnival, out eventMission);
        m_eventMission = (EvtRioCarnival)eventMission;

        if (m_itemList.Count == 0)
        {
            for (int i = 0; i < m_eventMission.m_dressList.Count; i++)
            {
                RioCarnivalItemUI item = Instantiate(m_itemTemplate, m_itemContainer);
                item.m_rioCarnivalMainPopUp = this;
                item.transform.localPosition = new Vector3(0f, -i * m_itemSpacing, 0f);
                item.gameObject.SetActive(true);
                item.Init(m_eventMission.m_dressList[i]);
                m_itemList.Add(item);
            }
        }

        Focus();
    }

    /// <summary>Feathers and owned states change when an outfit was bought in the detail pop-up.</summary>
    public override void Focus()
    {
        m_featherTxt.SetText(m_eventMission.m_feathers.ToString(), true);
        m_remainingDayTxt.text = string.Format(Language.Get("event_remainingday", "Events"), m_eventMission.RemainingDay);
        foreach (RioCarnivalItemUI item in m_itemList)
            item.UpdateContent();
    }

    public override bool Close()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_CLOSE);
        return base.Close();
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
