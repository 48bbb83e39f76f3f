using System.Linq;

public partial class GameSystem
{
    /// <summary>The avatar pop-up's stat rows (as many as a dress has stats) and the avatar button's click target.</summary>
    static partial void BuildAvatar()
    {
        AvatarPopUp popUp = s_ui.m_avatarPopUp;
        popUp.m_statItems = new AvatarDetailStatItemUI[AvatarSettings.Instance.m_dressList.Max(d => d.m_statList.Count)];
        for (int i = 0; i < popUp.m_statItems.Length; i++)
        {
            popUp.m_statItems[i] = SceneBuilder.Create<AvatarDetailStatItemUI>("m_statItem" + i, popUp.transform);
            NestStatRow(popUp.m_statItems[i]);
        }
        NestStatRow(s_ui.m_avatarRewardUI.m_statItem);

        AvatarButtonUI button = s_ui.m_avatarButtonUI;
        button.m_tk2dUIItem.sendMessageTarget = button.gameObject;
    }

    /// <summary>A stat row's lock text is in its locked group, its icon and description in its unlocked group.</summary>
    static void NestStatRow(AvatarDetailStatItemUI row)
    {
        row.m_lockTxt.transform.SetParent(row.m_lockedGroup.transform, false);
        row.m_statIconSprite.transform.SetParent(row.m_unlockGroup.transform, false);
        row.m_statIconTxt.transform.SetParent(row.m_unlockGroup.transform, false);
    }
}
