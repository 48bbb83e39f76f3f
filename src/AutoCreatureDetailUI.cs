/*
 * Fills the creature detail pop-up for the slot given to SetSlot, which must be called before Open
 * because Open reads m_slot straight away. On each opening it destroys the old skill nodes and
 * clones the hidden sample once for each skill in the slot's base setting. Each clone is locked
 * while the slot's level is below that skill's requirement. OpenStatPopUp moves the one shared
 * stat pop-up to a given position and shows the skill's stat there.
 */
using System.Collections.Generic;
using GameSettings;
using UnityEngine;

/// <summary>
/// A creature's detail, opened from its row: name, level, and one node per skill (locked until the
/// slot's level reaches it) plus the evolve node; a node opens a small pop-up with its stat.
/// </summary>
public class AutoCreatureDetailUI : PopUpBase
{
    public tk2dTextMesh m_nameTxt;
    public tk2dTextMesh m_levelTxt;
    public AutoCreatureSkillItemUI m_skillItemSample;
    public AutoCreatureSkillItemUI m_evolveNode;
    public float m_xGap = 1.5f;

    public IconText m_statPopUp;

    private AutoCreatureSlot m_slot;
    private readonly List<AutoCreatureSkillItemUI> m_skillItems = new List<AutoCreatureSkillItemUI>();

    public void SetSlot(AutoCreatureSlot slot)
    {
        m_slot = slot;
    }

    public override void Open()
    {
        base.Open();
        m_statPopUp.gameObject.SetActive(false);
        m_nameTxt.text = Language.Get("autocreature_name_" + m_slot.m_id, "AutoCreatures");
        m_levelTxt.text = string.Format(Language.Get("ui_textformat_level", "Game"), m_slot.m_level);

        // Nodes from an earlier opening are destroyed, so reopening the pop-up, even for another
        // slot, does not pile nodes on top of each other.
        foreach (AutoCreatureSkillItemUI item in m_skillItems)
            Destroy(item.gameObject);
        m_skillItems.Clear();

        // An evolved slot needs the evolve level on top of each skill's requirement.
        int levelOffset = m_slot.m_isEvolve ? CreatureSettings.Instance.m_autoCreatureEvolveLevel : 0;
        List<CreatureSkill> skills = CreatureSettings.Instance.GetAutoCreatureBaseSetting(m_slot.m_id).m_skills;
        // The sample is active while it is cloned, so every copy starts active; it is hidden again
        // once the loop ends, so only the copies show.
        m_skillItemSample.gameObject.SetActive(true);
        for (int i = 0; i < skills.Count; i++)
        {
            AutoCreatureSkillItemUI item = Instantiate(m_skillItemSample, m_skillItemSample.transform.parent);
            item.name = "SkillItem" + i;
            // With m_xGap at 1.5, the third node (i = 2) sits 3 units to the right of the sample.
            item.transform.position = m_skillItemSample.transform.position + Vector3.right * (m_xGap * i);
            item.Init(m_slot, skills[i], this);
            // For example, an evolve level of 10 and a requirement of 5 keep the node locked until
            // level 15; before evolving, it unlocks at level 5.
            item.DisplayLocked(m_slot.m_level < skills[i].m_levelRequirement + levelOffset);
            m_skillItems.Add(item);
        }
        m_skillItemSample.gameObject.SetActive(false);

        m_evolveNode.InitAsEvolveNode();
        m_evolveNode.DisplayLocked(!m_slot.m_isEvolve);
    }

    public void OpenStatPopUp(CreatureSkill skill, Vector3 position)
    {
        m_statPopUp.gameObject.SetActive(true);
        m_statPopUp.transform.position = position;
        m_statPopUp.SetText(skill.m_stat.GetDescription(FontColorManager.GetColor(FONT_COLOR_TYPE.StatBuffGreen), Color.white));
    }

    public void OnClickCloseStatPopUp()
    {
        m_statPopUp.gameObject.SetActive(false);
    }

    public void OnClickClose()
    {
        StageManagerUI.Instance.ClosePopUp();
    }
}
