/*
 * Shows and hides a gift button that pops in with a scale tween, lights up with a pulsing glow and
 * a reminder when a gift can be taken, and sends taps to the pre-register popup or the gift
 * display. While the pre-register gift is unclaimed, Open subscribes CheckForComplete to
 * PlayerManager's progress event, and Close removes it before scaling the button out.
 * m_isAnimating blocks Open and clicks while either scale tween runs. SetVisualForGiftAvailable
 * owns the one glow coroutine and stops any running one before it starts another.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using SharedModule;

public class PreRegisterGiftButtonUI : ButtonBase 
{
    public tk2dSprite m_presentSprite;
    public tk2dSprite m_glowSprite;
    public ReminderUIScript m_reminder;

    /// <summary>
    /// Set from the start of an Open or Close tween until that tween's OnComplete runs.
    /// </summary>
    private bool m_isAnimating = false;
    private Coroutine m_glowingAnimationRoutine;

    public override void Init()
    {
        base.Init();

        m_reminder.DeactivateReminder();
        this.gameObject.SetActive(false);
    }

    public void Open()
    {
        // A call during either scale tween returns here, before the progress listener is added
        // again.
        if (m_isAnimating)
        {
            return;
        } 
        m_isAnimating = true;
        this.gameObject.SetActive(true);   

        //animate scaling of the button
        m_presentSprite.transform.SetLocalScale(0, 0);
        // The scale starts at zero, so the button grows to full size over half a second.
        m_presentSprite.transform.DOScale(Vector3.one, 0.5f).OnComplete(() => 
        {
            m_isAnimating = false;
        });

        //setup the listener to the change in the player stage so the present will light up if it is available 
        //pro tip : you can progress in the other screen while this is closed, so you must listen to it
        if (!ManagerBase<GiftManager>.Instance.m_preRegisterClaim)
        {
            // This is added only while the gift is unclaimed, because progress made elsewhere can
            // make the gift ready while the button is open.
            ManagerBase<PlayerManager>.Instance.m_isProgress += CheckForComplete;

            if (ManagerBase<GiftManager>.Instance.IsPreRegisterReady)
            {
                SetVisualForGiftAvailable(true);
            }
            else
            {
                SetVisualForGiftAvailable(false);
            }
        }
        else
        {
            // Once the gift is claimed, the visuals follow GiftAvailable instead of pre-register
            // readiness, and no listener is added.
            if (ManagerBase<GiftManager>.Instance.GiftAvailable)
            {
                SetVisualForGiftAvailable(true);
            }
            else
            {
                SetVisualForGiftAvailable(false);
            }
        }
    }

    void SetVisualForGiftAvailable(bool available)
    {
        // Stopping the old routine first keeps at most one glow loop running when this is called
        // again with true.
        if (m_glowingAnimationRoutine != null)
        {
            StopCoroutine(m_glowingAnimationRoutine);
            m_glowingAnimationRoutine = null;
        } 
        m_glowSprite.gameObject.SetActive(available);

        if (available)
        {
            m_reminder.ActivateReminder();
            m_glowingAnimationRoutine = StartCoroutine(PlayGlowingAnimation());
        }
        else
        {
            m_reminder.DeactivateReminder();
        }
    }

    public void Close()
    {
        //scale down on preregister button resulting in disappearing itself
        m_isAnimating = true;
        m_presentSprite.transform.SetLocalScale(1, 1);
        // The listener is removed before the fade-out, so progress during the tween can no longer
        // relight the glow.
        ManagerBase<PlayerManager>.Instance.m_isProgress -= CheckForComplete; 

        m_presentSprite.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() => 
        {
            // The glow coroutine is stopped and the reminder cleared before the object is
            // deactivated.
            SetVisualForGiftAvailable(false);
			this.gameObject.SetActive(false);
            m_isAnimating = false;
        });
    }

    void CheckForComplete()
    {
        // This only turns the glow on and never off, so a ready state stays lit until Close.
        if (ManagerBase<GiftManager>.Instance.IsPreRegisterReady)
        {
            SetVisualForGiftAvailable(true);
        }
    }

    public void OnClickGift()
    {
        if (m_isAnimating == true)
        {
            return;
        }

        // Unclaimed opens the pre-register popup, claimed with a gift available shows that gift,
        // and otherwise the tap does nothing.
        if (!ManagerBase<GiftManager>.Instance.m_preRegisterClaim)
        {
            ManagerBase<StageManagerUI>.Instance.DisplayPreRegisterPopUp(StageManagerUI.POP_STYLE.Stack);
        }
        else if (ManagerBase<GiftManager>.Instance.GiftAvailable)
        {
            ManagerBase<StageManagerUI>.Instance.DisplayGiftUI(StageManagerUI.POP_STYLE.Stack, ManagerBase<GiftManager>.Instance.GetGift());
        }
    }

    IEnumerator PlayGlowingAnimation()
    {
        m_glowSprite.SetAlpha(1f);

        float alphaChangeRate = 0.5f;
        float cycleDuration = 1f;
        float currAlpha = 1;
        bool fadeOut = true;

        while (true)
        {
            // Alpha changes by deltaTime × 0.5 / 1 each frame, so going from 1 down to 0.5 takes
            // about one second at any frame rate, and a full pulse takes about two.
            float speed = (Time.deltaTime * alphaChangeRate) / cycleDuration;

            if (fadeOut)
            {
                currAlpha -= speed;
                // Clamping at 0.5 and at 1 keeps alpha within that range and reverses the
                // direction at each end.
                if (currAlpha < 0.5f)
                {
                    currAlpha = 0.5f;
                    fadeOut = false;
                }
            }
            else
            {
                currAlpha += speed;
                if (currAlpha > 1f)
                {
                    currAlpha = 1f;
                    fadeOut = true;
                }
            }

            m_glowSprite.SetAlpha(currAlpha);
            // The loop never exits by itself. Only StopCoroutine in SetVisualForGiftAvailable, or
            // deactivating the object, ends it.
            yield return null;
        }
    }
}
