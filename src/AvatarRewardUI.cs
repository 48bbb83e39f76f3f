using Spine.Unity;

/// <summary>
/// The pop-up that shows a dress the player gets: its look, its name and its first stat. The callback
/// given with it runs when it closes, with those of the rewards shown over it while it was open.
/// </summary>
public class AvatarRewardUI : PopUpBase
{
    public enum DISPLAY_TYPE
    {
        Obtain
    }

    public tk2dTextMesh m_titleTxt;
    public tk2dTextMesh m_dressNameTxt;
    public SkeletonAnimation m_dressSpineAnim;
    public AvatarDetailStatItemUI m_statItem;

    public void SetReward(int id, DressData.DRESS_TYPE type, DISPLAY_TYPE displayType, Callback onClose)
    {
        Dress dress = ManagerBase<AvatarManager>.Instance.GetDress(id, type);
        m_onClose += onClose;
        m_titleTxt.text = Language.Get("avatar_reward_" + displayType.ToString().ToLower());
        m_dressNameTxt.text = dress.m_dressData.Name;
        ManagerBase<AvatarManager>.Instance.SetSkin(m_dressSpineAnim, dress.m_dressData);
        m_statItem.SetAsUnlock(dress.m_dressData.m_statList[0]);
    }


    //tk2d use
    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
