using UnityEngine;

/// <summary>
/// The prestige part of the start: the manager's settings, the preview (hidden, its bar sprites in
/// progress and complete, the milestone's parts in its panels; the menu's relic panel opens it), a
/// button on each unlock and reroll object of the overlay's panels with their parts (the overlay starts
/// hidden), the auto-creature tab's scroll area over its rows, the targets of the buttons, the queens'
/// lantern particles and the fairies' heads.
/// </summary>
public partial class GameSystem
{
    static partial void BuildPrestige()
    {
        Manager<PrestigeManager>().prestigeSettings = PrestigeSettings.Instance;
        PrestigeDetailUI detail = s_ui.m_prestigeDetailUI;
        detail.m_progressBarSprites = new[]
        {
            new tk2dSpriteData { SpriteName = "prestige_bar_progress" },
            new tk2dSpriteData { SpriteName = "prestige_bar_complete" }
        };
        detail.m_lockedMissionTxt.transform.SetParent(detail.m_lockedMissionPanel.transform, false);
        foreach (Component part in new Component[] { detail.m_prestigeRewardRelicTxt, detail.m_prestigeRewardStageTxt, detail.m_prestigeRewardProgressBar })
            part.transform.SetParent(detail.m_missionInfoPanel.transform, false);
        detail.gameObject.SetActive(false);
        SetTarget(detail.m_prestigeButton, detail, "OnClickPrestige");
        CurrencyPanelUI relicPanel = s_ui.m_menuUI.m_relicPanel;
        relicPanel.gameObject.AddComponent<BoxCollider>();
        SetTarget(relicPanel.gameObject.AddComponent<tk2dUIItem>(), s_ui, "OnClickPrestigeButton");

        PrestigeOverlayUI overlay = s_ui.m_prestigeOverlay;
        foreach (PrestigeBonusPanelUI panel in new[] { overlay.m_extraPanel, overlay.m_basePanel, overlay.m_secondPanel, overlay.m_thirdPanel })
        {
            ButtonBase unlock = panel.unlockButtonObj.AddComponent<ButtonBase>();
            ButtonBase reroll = panel.rerollButtonObj.AddComponent<ButtonBase>();
            SceneBuilder.Fill(unlock);
            SceneBuilder.Fill(reroll);
            SetTarget(unlock, panel, "OnClickUnlock");
            SetTarget(reroll, panel, "OnClickReroll");
            foreach (Component part in new Component[] { panel.unlockButtonSprite, panel.unlockCostText, panel.unlockText, panel.unlockCostIcon })
                part.transform.SetParent(unlock.transform, false);
            foreach (Component part in new Component[] { panel.rerollButtonSprite, panel.rerollText, panel.rerollCostIcon, panel.rerollCostText })
                part.transform.SetParent(reroll.transform, false);
        }
        SetTarget(overlay.m_continueButton, overlay, "OnClickContinue");
        overlay.gameObject.SetActive(false);

        AutoCreatureUI tab = s_ui.m_menuUI.m_autoCreatureUI;
        tab.m_scrollableArea.contentContainer = tab.m_contentContainer.gameObject;
        tab.m_autoCreatureItemUISample.transform.SetParent(tab.m_contentContainer, false);
        SetTarget(tab.m_autoCreatureItemUISample.m_upgradeButtonUI.m_mainBtn, tab.m_autoCreatureItemUISample, "OnClickUpgrade");
        SetTarget(tab.m_upgradeLanternButton, tab, "OnClickUpgradeLanternButton");
        SetTarget(s_ui.m_lumiLanternPremiumPopUp.m_buyButton, s_ui.m_lumiLanternPremiumPopUp, "OnClickBuy");

        QueenContainer queens = Manager<PlayerManager>().queenContainer;
        foreach (QueenHive queen in new[] { queens.normalQueen, queens.upgradedQueen })
            queen.m_originalParticle.AddComponent<ParticleSystem>();

        foreach (PlayerFairy fairy in Manager<PlayerManager>().m_playerFairyList)
        {
            fairy.m_headSpineAttachment = "head";
            fairy.m_normalHeadAttachment = "head";
            fairy.m_upgradedHeadAttachment = "head_evolved";
            fairy.m_fairyEvolvedSprite = new tk2dSpriteData { SpriteName = "fairy_evolved_" + fairy.m_type };
        }
    }

    static void SetTarget(ButtonBase button, Component target, string method)
    {
        SetTarget(button.m_tk2dUIItem, target, method);
    }

    static void SetTarget(tk2dUIItem item, Component target, string method)
    {
        item.sendMessageTarget = target.gameObject;
        item.SendMessageOnClickMethodName = method;
    }
}
