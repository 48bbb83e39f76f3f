/*
 * A pooled girl avatar whose Spine skin is built from a head dress and a body dress looked up by
 * id.
 */
using Spine.Unity;

public class GuildLittleGirlPoolable : GuildObjPoolable
{
    public SkeletonAnimation m_skeleton;

    public void SetSkin(int headId, int bodyId)
    {
        DressData headDress = AvatarSettings.Instance.GetDressById(headId, DressData.DRESS_TYPE.Head);
        DressData bodyDress = AvatarSettings.Instance.GetDressById(bodyId, DressData.DRESS_TYPE.Body);

        ManagerBase<AvatarManager>.Instance.UpdateCustomSkin(m_skeleton, headDress, bodyDress);
        // Clears the staff slot after the skin update; FindSlot returns null when the skeleton has
        // no such slot, and this line would then throw.
        m_skeleton.Skeleton.FindSlot("staff").Attachment = null;
    }

    public void PlayAnimation(string animationName, bool loop)
    {
        m_skeleton.state.SetAnimation(0, animationName, loop);
    }

    public void StopAnimation()
    {
        m_skeleton.state.SetEmptyAnimation(0, 0f);
    }

    protected override void GetObjInternal()
    {
        // Clears any rotation left from the previous use each time the object leaves the pool.
        m_skeleton.transform.eulerAngles = new UnityEngine.Vector3(0f, 0f, 0f);
    }

    protected override void ReturnObjInternal()
    {
        
    }
}
