/*
 * Menu button for the avatar room: Init reads the unlock flag, dims and disables the button while
 * it is locked, and subscribes to dress, upgrade, pet skin and button-click events from
 * AvatarManager and PetManager. Receiving a dress, a pet skin or an upgrade notice unlocks the
 * button if needed and updates the reminder, and a click opens the avatar popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarButtonUI : ButtonBase
{
    public ReminderUIScript m_reminder;
    public tk2dSprite m_spriteIcon;
    public ParticleSystem m_bubbleForMissingDressParticle;

    private bool m_unlock;

    public override void Init ()
    {
        base.Init();
        m_reminder.DeactivateReminder();

        m_unlock = AvatarManager.Instance.UnlockAvatarRoom;
        m_bubbleForMissingDressParticle.gameObject.SetActive(false);
        // A locked button stays visible at 0.4 alpha with its collider off, so it can't be tapped.
        SetActive(m_unlock);

        AvatarManager.Instance.m_onReceiveDress += OnReceiveDress;
        AvatarManager.Instance.m_onUpgradeAvailable += OnUpgradeAvailable;
        PetManager.Instance.m_newPetSkinObtained += OnReceivePet;
        // only when player noticed the reminder will the pointer disappear and reminder deactivate
        AvatarManager.Instance.m_onClickAvatarButtonUI += OnClickButtonUI;
        AvatarManager.Instance.m_checkForUpgradeableDress = true;

    }

    void SetActive(bool flag)
    {
        m_boxCollider.enabled = flag;
        if ( flag )
            m_spriteIcon.SetAlpha(1);
        else
            m_spriteIcon.SetAlpha(0.4f);
    }

    public void SetMissingDressNotification ()
    {
        // The bubble particle plays only when the mission manager allows it; OnClick stops it if
        // it is still alive.
        if ( AvatarMissionManager.Instance.CanShowMissingDress )
        {
            m_bubbleForMissingDressParticle.gameObject.SetActive(true);
            m_bubbleForMissingDressParticle.Play();
        }
    }

    //tk2d use
    public void OnClick()
    {
        ManagerBase<StageManagerUI>.Instance.DisplayAvatarPopUp(StageManagerUI.POP_STYLE.Stack);
        AvatarManager.Instance.OnClickAvatarButtonUI();
        if ( m_bubbleForMissingDressParticle.IsAlive() )
            m_bubbleForMissingDressParticle.Stop();
    }

    void OnReceiveDress(Dress dress)
    {
        m_reminder.ActivateReminder();

        if ( !m_unlock )
        {
            m_unlock = true;
            SetActive(m_unlock);
        }
    }

    void OnUpgradeAvailable()
    {
        // Unlike the other handlers, this one can also clear the reminder when no upgrade exists.
        if ( AvatarManager.Instance.UpgradeExist )
            m_reminder.ActivateReminder();
        else
            m_reminder.DeactivateReminder();

        if ( !m_unlock )
        {
            m_unlock = true;
            SetActive(m_unlock);
        }
    }

    void OnReceivePet (PetSkinSlot petSkinSlot)
    {
        m_reminder.ActivateReminder();

        if ( !m_unlock )
        {
            m_unlock = true;
            SetActive(m_unlock);
        }
    }

    void OnClickButtonUI ()
    {
        // While an upgrade still exists, the reminder stays on after a click.
        if ( AvatarManager.Instance.UpgradeExist )
            return;

        m_reminder.DeactivateReminder();
    }
}
