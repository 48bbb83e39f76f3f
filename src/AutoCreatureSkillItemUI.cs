/*
 * Shows one skill node in a creature detail list: Init fills the icon and the unlock level from a
 * skill and its slot, InitAsEvolveNode turns the node into an evolve marker instead, DisplayLocked
 * switches the locked and unlocked visuals, and OnClick asks the detail UI to open a stat popup at
 * m_popUpPoint.
 */
using UnityEngine;
using GameSettings;

public class AutoCreatureSkillItemUI : MonoBehaviour
{
    public tk2dTextMesh m_level;
    public tk2dSprite m_iconSprite;

    public GameObject m_lockGroup;
    public GameObject m_unlockGroup;

    public Transform m_popUpPoint;

    private CreatureSkill m_creatureSkill;

    private AutoCreatureSlot m_slot;
    private AutoCreatureDetailUI m_mainUI;
    private bool m_isEvolve;

    public void Init(AutoCreatureSlot slot, CreatureSkill skill, AutoCreatureDetailUI mainUI)
    {
        m_slot = slot;
        m_creatureSkill = skill;
        m_mainUI = mainUI;

        m_iconSprite.SetSprite(m_creatureSkill.m_activeSprite.m_collection, m_creatureSkill.m_activeSprite.SpriteName);
        int level;
        // An evolved slot shifts the shown level by the evolve level; e.g. a requirement of 10
        // with an evolve level of 50 shows "Lv. 60".
        if (m_slot.m_isEvolve)
            level = m_creatureSkill.m_levelRequirement + CreatureSettings.Instance.m_autoCreatureEvolveLevel;
        else
            level = m_creatureSkill.m_levelRequirement;
        m_level.text = "Lv.\n" + level;
    }

    public void InitAsEvolveNode()
    {
        m_iconSprite.SetSprite(CreatureSettings.Instance.m_autoCreatureEvolveIcon.SpriteName);
        m_level.text = "Lv.\n" + CreatureSettings.Instance.m_autoCreatureEvolveLevel;

        m_isEvolve = true;
    }

    public void DisplayLocked(bool flag)
    {
        m_unlockGroup.SetActive(!flag);
        m_lockGroup.SetActive(flag);
    }

    //tk2d button
    public void OnClick()
    {
        // InitAsEvolveNode sets no skill, so evolve nodes return here before any sound or popup.
        if (m_isEvolve)
            return;

        AudioManager.Instance.PlaySFX(AudioDefination.MINI_POPUP, 0);

        m_mainUI.OpenStatPopUp(m_creatureSkill, m_popUpPoint.position);
    }
}
