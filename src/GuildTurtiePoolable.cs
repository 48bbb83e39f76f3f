/*
 * A pooled pet skeleton that takes its skin from PetManager by id, with play and stop helpers on
 * track 0.
 */
using Spine.Unity;

public class GuildTurtiePoolable : GuildObjPoolable
{
    public SkeletonAnimation m_skeleton;

    public void SetSkin(int id)
    {
        ManagerBase<PetManager>.Instance.UpdateSpineSkinBasedOnId(id, m_skeleton);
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
        // Resets rotation each time the object is taken from the pool.
        m_skeleton.transform.eulerAngles = new UnityEngine.Vector3(0f, 0f, 0f);
    }

    protected override void ReturnObjInternal()
    {
        
    }
}
