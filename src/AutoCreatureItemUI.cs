using UnityEngine;

/// <summary>
/// One row of the auto-creature tab: a slot's creature, its level, and the button that summons it
/// (level 0) or levels it up with gold; the icon opens the creature's detail.
/// </summary>
public class AutoCreatureItemUI : MonoBehaviour
{
    /// <summary>The row's gold button: the button itself, the cost and the label.</summary>
    public class UpgradeButtonUI : MonoBehaviour
    {
        public ButtonBase m_mainBtn;
        public IconText m_costTxt;
        public tk2dTextMesh m_labelTxt;
        public tk2dSlicedSprite m_buttonSprite;
    }

    public tk2dTextMesh m_nameTxt;
    public tk2dTextMesh m_levelTxt;
    public tk2dTextMesh m_dpsTxt;
    public tk2dSprite m_iconSprite;
    public GameObject m_buttonContainer;
    public UpgradeButtonUI m_upgradeButtonUI;

    [System.NonSerialized] public AutoCreatureSlot m_slot;
    private AutoCreatureUI m_autoCreatureUI;

    public void Init(AutoCreatureSlot slot, AutoCreatureUI autoCreatureUI)
    {
        m_slot = slot;
        m_autoCreatureUI = autoCreatureUI;
        // Each row is a copy of the tab's sample: the slot's name tells them apart.
        gameObject.name = "AutoCreatureItem" + slot.m_id;
        m_upgradeButtonUI.m_mainBtn.Init();
        m_nameTxt.text = Language.Get("autocreature_name_" + slot.m_id, "AutoCreatures");
        m_iconSprite.SetSprite("autocreature_icon_" + slot.m_id);
        UpdateMainContent();
        UpdateButton();
    }

    public void UpdateMainContent()
    {
        m_levelTxt.text = m_slot.m_level > 0 ? string.Format(Language.Get("ui_textformat_level", "Game"), m_slot.m_level) : "";
        m_dpsTxt.text = m_slot.m_level > 0 ? string.Format(Language.Get("ui_textformat_fps", "Stats"), CalculationSystem.ValueToString(m_slot.m_dps)) : "";
    }

    public void UpdateButton()
    {
        BigNumber cost = CalculationSystem.CalculateAutoCreatureUpgradeCost(m_slot);
        m_upgradeButtonUI.m_costTxt.SetText(CalculationSystem.ValueToString(cost), true);
        m_upgradeButtonUI.m_labelTxt.text = Language.Get(m_slot.m_level > 0 ? "ui_buttontext_levelup" : "ui_buttontext_summon", "AutoCreatures");
        UpdatePurchaseable();
    }

    /// <summary>The button shows faded while the displayed gold does not cover the cost.</summary>
    public void UpdatePurchaseable()
    {
        BigNumber gold = PlayerManager.Instance.m_displayGold;
        m_upgradeButtonUI.m_buttonSprite.SetAlpha(gold >= CalculationSystem.CalculateAutoCreatureUpgradeCost(m_slot) ? 1f : 0.5f);
    }

    public void UpdateOnPrestige()
    {
        UpdateMainContent();
        UpdateButton();
    }

    /// <summary>
    /// tk2d button: pays the cost and raises the level; the first level sends the creature out from
    /// the queen at once. Without the gold nothing is bought.
    /// </summary>
    public void OnClickUpgrade()
    {
        BigNumber cost = CalculationSystem.CalculateAutoCreatureUpgradeCost(m_slot);
        BigNumber gold = PlayerManager.Instance.m_gold;
        if (gold < cost)
            return;

        PlayerManager.Instance.AddGold(-cost, true);
        m_slot.m_level++;
        if (m_slot.m_level == 1)
            PlayerManager.Instance.m_queenHive.SetSpawner(m_slot, true);
        // The tab's rows follow through CreatureManager.m_updateAutoCreatureSlots.
        CreatureManager.Instance.RecalculateTotalDPS();
        m_autoCreatureUI.CheckForReminder();
    }

    /// <summary>tk2d button on the icon: the creature's detail and skills.</summary>
    public void OnClickDetail()
    {
        StageManagerUI.Instance.DisplayAutoCreatureDetailUI(m_slot, StageManagerUI.POP_STYLE.Stack);
    }
}
