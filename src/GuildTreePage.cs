/*
 * Open fills the slots in order from GuildManager's member list, one member per slot, so slot
 * order follows list order. Init has to run first: it gives each slot this page, through which a
 * pet's click comes back to OnClickTurtie, and it hides the page until Open shows it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild's tree: a slot per place in the guild showing the member's pet; a pet clicked shows its
/// member.
/// </summary>
public class GuildTreePage : MonoBehaviour, IGuildUI
{
    public List<GuildTurtleObj> m_turtieSlotList = new List<GuildTurtleObj>();
    public tk2dTextMesh m_memberInfoTxt;

    public void Init()
    {
        foreach (GuildTurtleObj slot in m_turtieSlotList)
        {
            slot.m_guildTreeUI = this;
        }
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        m_memberInfoTxt.text = string.Empty;

        List<GuildMember> members = ManagerBase<GuildManager>.Instance.m_memberList;
        for (int i = 0; i < m_turtieSlotList.Count; i++)
        {
            // Slots beyond the member count get a fresh GuildMember, whose position is None and
            // pet skin is 1, so an empty place still has a member to show.
            m_turtieSlotList[i].Init(i < members.Count ? members[i] : new GuildMember());
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OnClickTurtie(GuildMember member)
    {
        // The key comes from the lowercased enum name, e.g. InterimLeader gives
        // "ui_position_interimleader" in the Guild sheet; a key that the sheet lacks is shown as
        // it is.
        string position = Language.Get("ui_position_" + member.m_positionType.ToString().ToLower(), "Guild");
        m_memberInfoTxt.text = string.Format("{0}\n{1}\n{2}", member.m_memberName, position, member.m_petDamage);
    }
}
