using UnityEngine;

/// <summary>
/// The prestige part of the start: the manager's settings, and what the overlay's panels hold in
/// the scene (a button on each unlock and reroll object); the overlay starts hidden.
/// </summary>
public partial class GameSystem
{
    static partial void BuildPrestige()
    {
        Manager<PrestigeManager>().prestigeSettings = PrestigeSettings.Instance;

        PrestigeOverlayUI overlay = s_ui.m_prestigeOverlay;
        foreach (PrestigeBonusPanelUI panel in new[] { overlay.m_extraPanel, overlay.m_basePanel, overlay.m_secondPanel, overlay.m_thirdPanel })
        {
            SceneBuilder.Fill(panel.unlockButtonObj.AddComponent<ButtonBase>());
            SceneBuilder.Fill(panel.rerollButtonObj.AddComponent<ButtonBase>());
        }
        overlay.gameObject.SetActive(false);
    }
}
