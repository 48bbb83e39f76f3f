/*
 * A pop-up for spending gems to raise the camera bird's level in the event. An upgrade takes two
 * clicks: the first puts the button into its confirm state. The second checks the gem balance,
 * then either pays, upgrades and switches to the discover pop-up, or opens the not-enough-gems
 * pop-up with the shortfall. Open subscribes to the player manager's gem event and Close
 * unsubscribes, so the gem label punches and refreshes while the pop-up is shown. Open and Focus
 * both reset the confirmation and refresh the level, reward and cost texts.
 */
using UnityEngine;
using DG.Tweening;

public class InstaDressCamUpgradePopUp : PopUpBase
{
    public IconText m_playerGemTxt;
    public tk2dTextMesh m_camBirdLvlTxt;
    public tk2dTextMesh m_receiveCamPointTxt;
    public UpgradeButton m_upgradeButton;

    public GameObject m_maxButton;
    public tk2dTextMesh m_buttonTxt;
    public IconText m_costIconTxt;

    EvtInstaDress m_eventMission;

    bool m_isGemObtainTxtAnimating;
    bool m_waitingConfirmation;

    /// <summary>
    /// Setting this relabels the upgrade button: true shows the confirm text and calls
    /// EnableButton(false); false calls EnableButton(true) and shows the upgrade text for the next
    /// level. The backing field changes only after the button is updated.
    /// </summary>
    protected bool waitingConfirmation
    {
        get
        {
            return m_waitingConfirmation;
        }
        set
        {
            if (value == true)
            {
                m_upgradeButton.EnableButton(false);
                m_upgradeButton.SetText(Language.Get("ui_buttontext_confirm", "Game"));
            }
            else
            {
                m_upgradeButton.EnableButton(true);

                // Example: at level 2 the button text names level 3.
                int newCamBirdLvl = (int)m_eventMission.m_camBirdLvl + 1;
                m_upgradeButton.SetText(string.Format(Language.Get("event_instadress_upgradebtntxt", "Events"), newCamBirdLvl));
            }
            m_waitingConfirmation = value;
        }
    }

    public override void Init()
    {
        if (MonoSingleton<GameEventManager>.Instance.CheckEventIsActiveBeforeGracePeriod("INSTA_DRESS_2018") == false)
        {
            Destroy(gameObject);
            return;
        }

        EventMission ev = null;
        if (ManagerBase<EventMissionManager>.Instance.GetEventMission(EventMissionManager.EVENT_MISSION_TYPE.EvtInstaDress, out ev))
        {
            m_eventMission = ev as EvtInstaDress;
        }

        m_upgradeButton.Init();

        gameObject.SetActive(false);
    }

    public override void Open()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN);

        gameObject.SetActive(true);

        // Each Open adds one handler and each Close removes one, so they must pair, or extra
        // handlers would keep updating a closed pop-up.
        ManagerBase<PlayerManager>.Instance.m_gemObtained += UpdateGemUsed;
        waitingConfirmation = false;
        UpdatePlayerGemAvailable();
        PopulateInfo();
    }

    public override void Focus()
    {
        // Runs again when a stacked pop-up returns focus, for example after the camera level
        // changed; the next upgrade asks for its confirmation again.
        waitingConfirmation = false;
        PopulateInfo();
    }

    public override bool Close()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_CLOSE);

        gameObject.SetActive(false);

        ManagerBase<PlayerManager>.Instance.m_gemObtained -= UpdateGemUsed;

        return true;
    }

    void UpdateGemUsed()
    {
        UpdatePlayerGemAvailable(true);
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }

    public void OnClickUpgrade()
    {
        if (waitingConfirmation == false)
        {
            waitingConfirmation = true;
        }
        else
        {
            // The price is that of the level the bird would reach, matching what PopulateInfo
            // shows.
            int newCamBirdLvl = (int)m_eventMission.m_camBirdLvl + 1;
            int cost = m_eventMission.GetGemUpgradeCamBirdCost(newCamBirdLvl);
            if (ManagerBase<PlayerManager>.Instance.m_gem >= cost)
            {
                // Gems are taken before the mission is upgraded, and only after m_gem was checked
                // against the cost.
                ManagerBase<PlayerManager>.Instance.AddGems(-cost, true);
                m_eventMission.UpgradeCamBird();
                // Read after UpgradeCamBird, so it reflects the new level and picks the pop-up
                // style from it.
                if (m_eventMission.IsMaxCamBirdLvl == true)
                {
                    ManagerBase<StageManagerUI>.Instance.DisplayInstaDressCamUpgradeDiscoverPopUp(StageManagerUI.POP_STYLE.Switch);
                }
                else
                {
                    ManagerBase<StageManagerUI>.Instance.DisplayInstaDressCamUpgradeDiscoverPopUp(StageManagerUI.POP_STYLE.SwitchKeep);
                }

            }
            else
            {

                // The shortfall passed on; for example a cost of 50 with 30 gems gives 20.
                int gemToRaise = cost - ManagerBase<PlayerManager>.Instance.m_gem;

                ManagerBase<StageManagerUI>.Instance.DisplayNotEnoughGemPopUp(gemToRaise, StageManagerUI.POP_STYLE.SwitchKeep);
            }
        }
    }

    void PopulateInfo()
    {
        // The level, reward and cost all preview the next level, not the current one.
        int nextCamBirdLvl = (int)m_eventMission.m_camBirdLvl + 1;

        m_camBirdLvlTxt.text = string.Format(Language.Get("ui_textformat_level", "Game"), m_eventMission.m_camBirdLvl);
        m_receiveCamPointTxt.text = string.Format(Language.Get("event_instadress_lvl_up_inside", "Events"), m_eventMission.GetCamPointAmount(nextCamBirdLvl, false), nextCamBirdLvl);


        // At the maximum level the max marker replaces the upgrade button, and the cost texts are
        // not refreshed.
        if (m_eventMission.IsMaxCamBirdLvl == true)
        {
            m_maxButton.SetActive(true);
            m_upgradeButton.gameObject.SetActive(false);
        }
        else
        {
            m_maxButton.SetActive(false);
            m_upgradeButton.gameObject.SetActive(true);

            m_buttonTxt.text = string.Format(Language.Get("event_instadress_upgradebtntxt", "Events"), nextCamBirdLvl);
            m_costIconTxt.SetText(m_eventMission.GetGemUpgradeCamBirdCost(nextCamBirdLvl).ToString(), true);
        }
        
    }

    void UpdatePlayerGemAvailable(bool animate = false)
    {
        // A new punch starts only when none is running; the flag is cleared in OnComplete. The
        // label is always rewritten from m_displayGem, while purchases check m_gem.
        if (animate == true && m_isGemObtainTxtAnimating == false)
        {
            Vector3 punch = new Vector3(1.2f, 1.2f, 1);
            m_playerGemTxt.transform.DOPunchScale(punch, 0.3f, 0, 1f).OnComplete(delegate
            {
                m_isGemObtainTxtAnimating = false;
            });
            m_isGemObtainTxtAnimating = true;
        }

        m_playerGemTxt.SetText(ManagerBase<PlayerManager>.Instance.m_displayGem.ToString(), true);
    }
}
