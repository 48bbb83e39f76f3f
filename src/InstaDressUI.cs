using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Insta Dress event screen: the player's cam points, the camera bird's level (its upgrade opens from
/// here), the days left and the event outfits, whose popularity counts refresh while the screen is open.
/// Once the event is no longer known as active before its grace date, it is the last-chance screen: the
/// outfit and upgrade pop-ups are gone (they leave on their Init once the grace date has passed), so it shows the
/// points and the notice; closing it ends the event.
/// </summary>
public class InstaDressUI : PopUpBase
{
    public IconText m_camPointTxt;
    public tk2dTextMesh m_camBirdLvlTxt;
    public tk2dTextMesh m_remainingDayTxt;
    public tk2dTextMesh m_lastChanceTxt;
    public Transform m_itemContainer;
    public ButtonBase m_upgradeCamBirdBtn;

    EvtInstaDress m_eventMission;
    List<InstaDressItemUI> m_items = new List<InstaDressItemUI>();
    bool m_lastChance;

    public override void Init()
    {
        EventMission eventMission;
        ManagerBase<EventMissionManager>.Instance.GetEventMission(EventMissionManager.EVENT_MISSION_TYPE.EvtInstaDress, out eventMission);
        m_eventMission = (EvtInstaDress)eventMission;

        foreach (int dressId in InstaDressData.Instance.m_dressIds)
        {
            foreach (DressData.DRESS_TYPE dressType in new[] { DressData.DRESS_TYPE.Body, DressData.DRESS_TYPE.Head })
            {
                InstaDressItemUI item = SceneBuilder.Create<InstaDressItemUI>(dressType.ToString() + dressId, m_itemContainer);
                item.Init(dressId, dressType);
                m_items.Add(item);
            }
        }

        m_lastChanceTxt.text = Language.Get("event_instadress_lastchance", "Events");
        gameObject.SetActive(false);
    }

    public override void Open()
    {
        base.Open();

        m_lastChance = !MonoSingleton<GameEventManager>.Instance.CheckEventIsActiveBeforeGracePeriod(m_eventMission.m_eventCode);
        m_lastChanceTxt.gameObject.SetActive(m_lastChance);
        m_itemContainer.gameObject.SetActive(!m_lastChance);
        m_upgradeCamBirdBtn.gameObject.SetActive(!m_lastChance);
        m_eventMission.m_updateUI += Refresh;
        m_eventMission.CheckFavCountUpdate();
        Refresh();
    }

    public override void Focus()
    {
        Refresh();
    }

    public override bool Close()
    {
        base.Close();

        m_eventMission.m_updateUI -= Refresh;
        m_eventMission.DeactivateFavCountUpdate();
        if (m_lastChance)
            m_eventMission.QuitEvent();
        return true;
    }

    void Refresh()
    {
        m_camPointTxt.SetText(m_eventMission.m_playerCamPoints.ToString(), true);
        m_camBirdLvlTxt.text = string.Format(Language.Get("ui_textformat_level", "Game"), m_eventMission.m_camBirdLvl);
        int remainingDay = m_lastChance ? 0 : MonoSingleton<GameEventManager>.Instance.GetEvent(m_eventMission.m_eventCode).RemainingDay;
        m_remainingDayTxt.text = string.Format(Language.Get("event_remainingday", "Events"), remainingDay);

        foreach (InstaDressItemUI item in m_items)
            item.Refresh(m_eventMission);
    }

    public void OnClickUpgradeCamBird()
    {
        ManagerBase<StageManagerUI>.Instance.DisplayInstaDressCamUpgradePopUp(StageManagerUI.POP_STYLE.Stack);
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
