using UnityEngine;

/// <summary>
/// The prestige part of the start: the manager's settings, the preview's bar sprites (in progress,
/// complete), and a button on each unlock and reroll object of the overlay's panels; the overlay
/// starts hidden.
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

        PrestigeOverlayUI overlay = s_ui.m_prestigeOverlay;
        foreach (PrestigeBonusPanelUI panel in new[] { overlay.m_extraPanel, overlay.m_basePanel, overlay.m_secondPanel, overlay.m_thirdPanel })
        {
            SceneBuilder.Fill(panel.unlockButtonObj.AddComponent<ButtonBase>());
            SceneBuilder.Fill(panel.rerollButtonObj.AddComponent<ButtonBase>());
        }
        overlay.gameObject.SetActive(false);
    }
}
