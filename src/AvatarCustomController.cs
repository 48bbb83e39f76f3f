/*
 * Shows a Spine avatar in one dress set: Init applies the head and body of a dress id, taken from
 * m_dressId or passed in, clears the staff slot and loops "idle"; enabling and disabling restart
 * or clear the animation, but only after Init has run.
 */
using Spine.Unity;
using UnityEngine;

public class AvatarCustomController : MonoBehaviour
{
    public int m_dressId;
    public SkeletonAnimation m_spine;
    bool m_init = false;

    void OnEnable ()
    {
        // Before Init no dress has been applied, so enable and disable leave the skeleton alone.
        if ( !m_init )
            return;
        m_spine.AnimationState.SetAnimation(0, "idle", true);
    }

    void OnDisable ()
    {
        if ( !m_init )
            return;
        // Track 0 fades to an empty animation with zero mix time.
        m_spine.AnimationState.SetEmptyAnimation(0, 0);
    }

    public void Init ()
    {
        m_init = true;
        Dress headData = AvatarManager.Instance.GetDress(m_dressId, DressData.DRESS_TYPE.Head);
        Dress bodyData = AvatarManager.Instance.GetDress(m_dressId, DressData.DRESS_TYPE.Body);
        AvatarManager.Instance.UpdateCustomSkin(m_spine, headData.m_dressData, bodyData.m_dressData);
        // Clearing the attachment hides the staff in this display.
        m_spine.Skeleton.FindSlot("staff").Attachment = null;
        m_spine.AnimationState.SetAnimation(0, "idle", true);
    }

    public void Init (int id)
    {
        m_init = true;
        Dress headData = AvatarManager.Instance.GetDress(id, DressData.DRESS_TYPE.Head);
        Dress bodyData = AvatarManager.Instance.GetDress(id, DressData.DRESS_TYPE.Body);
        AvatarManager.Instance.UpdateCustomSkin(m_spine, headData.m_dressData, bodyData.m_dressData);
        m_spine.Skeleton.FindSlot("staff").Attachment = null;
        m_spine.AnimationState.SetAnimation(0, "idle", true);
    }
}
