/*
 * Shows one dress at a time, kept as a type and an index into AvatarManager's list of that type;
 * Open starts on the worn body dress. Each button changes the type or index, or acts on the dress
 * at the index through AvatarManager, then calls Refresh, which redraws the avatar, texts, stat
 * rows and upgrade button from that dress alone.
 */
using System.Collections.Generic;

/// <summary>
/// The avatar room: browses the dresses of one type (body or head) and shows the chosen one on the avatar
/// with its name, level and stat rows (a locked row shows the level that unlocks it); an owned dress can be
/// worn or upgraded with gems, a missing one shows the mission that gives it.
/// </summary>
public class AvatarPopUp : PopUpBase
{
    public AvatarCustomController m_avatar;
    public tk2dTextMesh m_dressNameTxt;
    public tk2dTextMesh m_levelTxt;
    public tk2dTextMesh m_stateTxt;
    public IconText m_upgradeButton;
    public AvatarDetailStatItemUI[] m_statItems;

    DressData.DRESS_TYPE m_type;
    int m_index;

    /// <summary>
    /// The list is built anew on each use by FindAll, in AvatarSettings order, so the index points
    /// into the same order every time.
    /// </summary>
    List<Dress> Dresses
    {
        get { return ManagerBase<AvatarManager>.Instance.GetDressList(m_type); }
    }

    Dress Current
    {
        get { return Dresses[m_index]; }
    }

    public override void Open()
    {
        base.Open();
        ShowWorn(DressData.DRESS_TYPE.Body);
    }

    void ShowWorn(DressData.DRESS_TYPE type)
    {
        m_type = type;
        // The list holds one type, and AvatarManager wears one head and one body, so the match
        // here is the worn dress of this type.
        m_index = Dresses.FindIndex(d => ManagerBase<AvatarManager>.Instance.IsWorn(d));
        Refresh();
    }

    void Refresh()
    {
        Dress dress = Current;
        List<Stat> stats = dress.m_dressData.m_statList;
        m_avatar.Init(dress.m_dressData.m_id);
        m_dressNameTxt.text = dress.m_dressData.Name;
        m_levelTxt.text = string.Format(Language.Get("ui_textformat_level", "Game"), dress.m_level);
        if (ManagerBase<AvatarManager>.Instance.IsWorn(dress))
            m_stateTxt.text = Language.Get("avatar_worn");
        else if (dress.m_owned)
            m_stateTxt.text = Language.Get("avatar_owned");
        else
            m_stateTxt.text = ManagerBase<AvatarMissionManager>.Instance.GetMissionText(dress.m_dressData);

        // Rows past the dress's stat count are hidden; row i is unlocked once the level exceeds i,
        // else it shows level i + 1 as its unlock. A level-2 dress with four stats shows rows 0
        // and 1 unlocked and rows 2 and 3 locked at levels 3 and 4.
        for (int i = 0; i < m_statItems.Length; i++)
        {
            m_statItems[i].gameObject.SetActive(i < stats.Count);
            if (i >= stats.Count)
                continue;
            if (i < dress.m_level)
                m_statItems[i].SetAsUnlock(stats[i]);
            else
                m_statItems[i].SetAsLock(i + 1);
        }

        bool upgradeable = dress.m_owned && !dress.IsMaxLevel;
        m_upgradeButton.gameObject.SetActive(upgradeable);
        if (upgradeable)
            m_upgradeButton.SetText(ManagerBase<AvatarManager>.Instance.GetUpgradeCost(dress).ToString());
    }

    //tk2d use
    public void OnClickBody()
    {
        ShowWorn(DressData.DRESS_TYPE.Body);
    }

    public void OnClickHead()
    {
        ShowWorn(DressData.DRESS_TYPE.Head);
    }

    public void OnClickNext()
    {
        m_index = (m_index + 1) % Dresses.Count;
        Refresh();
    }

    public void OnClickPrev()
    {
        // Adding Count - 1 instead of subtracting 1 keeps the left side non-negative, since C# %
        // keeps the sign: from index 0 of 5 dresses this gives 4.
        m_index = (m_index + Dresses.Count - 1) % Dresses.Count;
        Refresh();
    }

    public void OnClickWear()
    {
        if (!Current.m_owned)
            return;
        ManagerBase<AvatarManager>.Instance.ChangeDress(Current);
        Refresh();
    }

    public void OnClickUpgrade()
    {
        int cost = ManagerBase<AvatarManager>.Instance.GetUpgradeCost(Current);
        if (ManagerBase<PlayerManager>.Instance.m_gem >= cost)
        {
            ManagerBase<AvatarManager>.Instance.UpgradeDress(Current);
            Refresh();
        }
        else
        {
            // The pop-up is given the shortfall: a 30-gem cost with 12 gems held asks for 18.
            ManagerBase<StageManagerUI>.Instance.DisplayNotEnoughGemPopUp(cost - ManagerBase<PlayerManager>.Instance.m_gem, StageManagerUI.POP_STYLE.SwitchKeep);
        }
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
