/*
 * A pop-up that offers the player an optional video ad before collecting the event's cam points.
 * Init removes the pop-up entirely when the event check fails; otherwise it caches the event
 * mission and hides itself. Open resets both flags and shows the "before" group with the base
 * amount. A successful ad swaps to the "after" group and counts the text up from the base amount
 * to the ad amount, and Close and OnClickOk are refused until that finishes. OnClickOk tells the
 * mission whether an ad was watched, then closes the pop-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class InstaDressAdsUI : PopUpBase
{
    [Header("Before group")]
    public GameObject m_beforeAdGroup;
    public ButtonBase m_okBtn;
    public ButtonBase m_watchAdBtn;

    [Header("After group")]
    public GameObject m_afterAdGroup;
    public ButtonBase m_okAfterAdBtn;

    [Header("General")]
    public tk2dTextMesh m_receiveTxt;

    /// <summary>
    /// Set only in Init when the manager finds the mission; Open, OnClickOk and both routines read
    /// it.
    /// </summary>
    EvtInstaDress m_eventMission;

    /// <summary>
    /// Becomes true only in the successful-ad callback and is reset by each Open, so a reopened
    /// pop-up starts unwatched.
    /// </summary>
    bool m_watchAds;
    bool m_isAnimPlaying;

    public override void Init()
    {
        if (MonoSingleton<GameEventManager>.Instance.CheckEventIsActiveBeforeGracePeriod("INSTA_DRESS_2018") == false)
        {
            Destroy(gameObject);
            return;
        }

        gameObject.SetActive(false);

        EventMission ev = null;
        if (ManagerBase<EventMissionManager>.Instance.GetEventMission(EventMissionManager.EVENT_MISSION_TYPE.EvtInstaDress, out ev))
        {
            m_eventMission = ev as EvtInstaDress;
        }

        m_okBtn.Init();
        m_watchAdBtn.Init();
        m_okAfterAdBtn.Init();
    }

    public override void Open()
    {
        gameObject.SetActive(true);

        m_isAnimPlaying = false;
        m_watchAds = false;
        m_receiveTxt.text = string.Format(Language.Get("event_instadress_textformat_instacams", "Events"), m_eventMission.GetCamPointAmount((int)m_eventMission.m_camBirdLvl, false));
        // 0.7 is the "before" layout height; PlayWatchedAdRoutine moves the text to 0.49, so Open
        // has to restore it.
        m_receiveTxt.transform.SetLocalPositionY(0.7f);

        m_beforeAdGroup.gameObject.SetActive(true);
        m_afterAdGroup.gameObject.SetActive(false);
    }

    public override void Focus()
    {
    }

    public override bool Close()
    {
        if (m_isAnimPlaying)
        {
            return false;
        }

        gameObject.SetActive(false);
        return true;
    }

    public void OnClickOk()
    {
        if (m_isAnimPlaying)
        {
            return;
        }

        m_eventMission.RewardAdsWatched(m_watchAds);

        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }

    public void OnClickWatchAds()
    {
        // The callback gets a success flag; on failure nothing changes and the "before" group
        // stays visible.
        ManagerBase<AdManager>.Instance.ShowVideoAds(VideoAdsLocation.INSTA_CAMPOINT_BOOST, SuccessfulAdView);
    }

    void SuccessfulAdView(bool success)
    {
        if (success == true)
        {
            m_watchAds = true;
            StartCoroutine(PlayWatchedAdRoutine());
        }
    }

    IEnumerator PlayWatchedAdRoutine()
    {
        m_isAnimPlaying = true;

        m_beforeAdGroup.gameObject.SetActive(false);
        m_afterAdGroup.gameObject.SetActive(true);

        float animTime = 1f;

        m_receiveTxt.transform.SetLocalPositionY(0.49f);
        m_receiveTxt.transform.DOPunchPosition(new Vector3(0f, 0.3f, 0f), animTime, 1, 1f, false);

        // Waiting here keeps m_isAnimPlaying true until the count finishes, so the pop-up can't be
        // closed mid-count.
        yield return StartCoroutine(AnimReceiveCountRoutine());

        m_isAnimPlaying = false;
    }

    IEnumerator AnimReceiveCountRoutine()
    {
        int amount = m_eventMission.GetCamPointAmount((int)m_eventMission.m_camBirdLvl, false);
        int amountAfterAd = m_eventMission.GetCamPointAmount((int)m_eventMission.m_camBirdLvl, true);
        float animTime = 1f;

        // The tween drives the captured local amount, and OnUpdate rewrites the text each frame;
        // for example 10 to 20 over one second with OutSine easing.
        DOTween.To(
        () =>
        {
            return amount;
        },
        x =>
        {
            amount = x;
        },
        amountAfterAd, animTime).SetEase(global::DG.Tweening.Ease.OutSine).OnUpdate(
        delegate ()
        {
            m_receiveTxt.text = string.Format(Language.Get("event_instadress_textformat_instacams", "Events"), amount);
        });

        // Waits for the same one-second length as the tween rather than for the tween itself.
        yield return new WaitForSeconds(animTime);
    }
}
