using UnityEngine;

/// <summary>
/// The prestige part of the start: the manager's settings, the preview (hidden, its bar sprites in
/// progress and complete), a button on each unlock and reroll object of the overlay's panels (the overlay starts
/// hidden), and the auto-creature tab's scroll area over its rows.
/// </summary>
public partial class GameSystem
{
    static partial void BuildPrestige()
    {
        Manager<PrestigeManager>().prestigeSettings = PrestigeSettings.Instance;
        s_ui.m_prestigeDetailUI.m_progressBarSprites = new[]
        {
            new tk2dSpriteData { SpriteName = "prestige_bar_progress" },
            new tk2dSpriteData { SpriteName = "prestige_bar_complete" }
        };
        s_ui.m_prestigeDetailUI.gameObject.SetActive(false);

        PrestigeOverlayUI overlay = s_ui.m_prestigeOverlay;
        foreach (PrestigeBonusPanelUI panel in new[] { overlay.m_extraPanel, overlay.m_basePanel, overlay.m_secondPanel, overlay.m_thirdPanel })
        {
            SceneBuilder.Fill(panel.unlockButtonObj.AddComponent<ButtonBase>());
            SceneBuilder.Fill(panel.rerollButtonObj.AddComponent<ButtonBase>());
        }
        overlay.gameObject.SetActive(false);

        AutoCreatureUI tab = s_ui.m_menuUI.m_autoCreatureUI;
        tab.m_scrollableArea.contentContainer = tab.m_contentContainer.gameObject;
        tab.m_autoCreatureItemUISample.transform.SetParent(tab.m_contentContainer, false);
    }
}
