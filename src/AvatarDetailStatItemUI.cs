/*
 * One stat row in the dress room detail: SetAsUnlock shows the stat's icon and its colored
 * description, SetAsLock shows the level needed, and each call sets which of the two groups is
 * active.
 */
using UnityEngine;

public class AvatarDetailStatItemUI : MonoBehaviour
{
    public GameObject m_lockedGroup;
    public tk2dTextMesh m_lockTxt;

    public GameObject m_unlockGroup;
    public tk2dSprite m_statIconSprite;
    public IconText m_statIconTxt;

    public void SetAsUnlock (Stat stat)
    {
        m_unlockGroup.SetActive(true);
        m_lockedGroup.SetActive(false);

        m_statIconSprite.SetSprite(Stat.GetIconType(stat.type));
        m_statIconTxt.SetText(stat.GetDescription(FontColorManager.GetColor(FONT_COLOR_TYPE.StatBuffGreen), 
                                                  FontColorManager.GetColor(FONT_COLOR_TYPE.DressRoomStatDescription)));
    }

    public void SetAsLock (int unlockLvl)
    {
        m_unlockGroup.SetActive(false);
        m_lockedGroup.SetActive(true);

        // The text is the localized "ui_textformat_level" pattern with unlockLvl filled in.
        m_lockTxt.text = string.Format(Language.Get("ui_textformat_level", "Game"), unlockLvl);
    }
}
