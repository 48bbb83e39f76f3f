/*
 * A pop-up that plays a reveal after the camera bird levels up. It fades in an overlay, shows the
 * previous level, then punches the bird, plays particles and switches to the new level. Finally it
 * fades in the cam-point amount for that level. Open starts the sequence, and Close and OnClick
 * are refused until it ends, about 2.3 seconds later. It is shown after UpgradeCamBird has already
 * run, so m_camBirdLvl already holds the new level.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class InstaDressCamUpgDiscoverPopUp : PopUpBase
{
    public Transform m_camBirdTrans;
    public tk2dTextMesh m_levelTxt;
    public tk2dTextMesh m_receiveTxt;
    public tk2dBaseSprite m_overlay;
    public ParticleSystem m_levelUpParticle;

    EvtInstaDress m_eventMission;
    
    bool m_isAnimating;
    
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
        
        gameObject.SetActive(false);
    }

    public override void Open()
    {
        gameObject.SetActive(true);
        StartCoroutine(AnimRewardRoutine());
    }

    public override void Focus()
    {
    }

    public override bool Close()
    {
        if (m_isAnimating)
        {
            return false;
        }

        gameObject.SetActive(false);
        return true;
    }

    public void OnClick()
    {
        if (m_isAnimating)
        {
            return;
        }

        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }

    IEnumerator AnimRewardRoutine()
    {
        m_isAnimating = true;

        m_overlay.SetAlpha(0f);
        m_receiveTxt.SetAlpha(0f);

        // The stored level is already the upgraded one, so the "before" value is one less; for
        // example level 3 is first shown as 2.
        int beforeLvl = (int)m_eventMission.m_camBirdLvl - 1;
        m_levelTxt.text = string.Format(Language.Get("ui_textformat_level", "Game"), beforeLvl);
        m_receiveTxt.text = string.Format(Language.Get("event_instadress_lvl_up_outside", "Events"), m_eventMission.GetCamPointAmount((int)m_eventMission.m_camBirdLvl, false));

        float animTime = 0.5f;
        DOTween.ToAlpha(() => m_overlay.color, x => m_overlay.color = x, 1f, animTime);
        // A 0.5 s overlay fade plus a 0.3 s pause before the level changes.
        yield return new WaitForSeconds(animTime + 0.3f);

        animTime = 0.3f;
        m_camBirdTrans.DOPunchPosition(new Vector3(0f, 0.1f, 0f), animTime, 1, 0.1f, false);
        m_levelUpParticle.Play();
        m_levelTxt.text = string.Format(Language.Get("ui_textformat_level", "Game"), m_eventMission.m_camBirdLvl);
        
        // The 0.3 s punch plus a 0.2 s pause, then the final 1 s text fade: 0.8 + 0.5 + 1 = 2.3 s
        // with input blocked.
        yield return new WaitForSeconds(animTime + 0.2f);
        
        animTime = 1f;
        DOTween.ToAlpha(() => m_receiveTxt.color, x => m_receiveTxt.color = x, 1f, animTime);
        yield return new WaitForSeconds(animTime);

        m_isAnimating = false;
    }
}
