using System.Collections;
using UnityEngine;

/// <summary>
/// The screen of a rebirth: the four blessing panels (0 the extra slot of the Divine Tiara, 1 the
/// base slot, 2 and 3 the slots bought with gems), the relics it pays, and the button that ends it
/// (PrestigeManager.CompletePrestige, then play goes on).
/// </summary>
public class PrestigeOverlayUI : MonoBehaviour
{
    public PrestigeBonusPanelUI m_extraPanel;
    public PrestigeBonusPanelUI m_basePanel;
    public PrestigeBonusPanelUI m_secondPanel;
    public PrestigeBonusPanelUI m_thirdPanel;

    public tk2dTextMesh m_titleTxt;
    public IconText m_relicGainTxt;
    public ButtonBase m_continueButton;

    // The panels were given their slots by InitPanel.
    private bool m_panelsInitialized;

    private PrestigeBonusPanelUI[] Panels
    {
        get { return new[] { m_extraPanel, m_basePanel, m_secondPanel, m_thirdPanel }; }
    }

    /// <summary>
    /// Shows the screen. A new rebirth rolls the blessings of slot 1 (and 0 when owned); a rebirth
    /// loaded from a save shows the blessings it already holds. Locked slots show their lock.
    /// </summary>
    public void Open(bool newRebirth)
    {
        gameObject.SetActive(true);
        m_continueButton.gameObject.SetActive(false);
        m_titleTxt.text = Language.Get("ui_text_blessing_title", Language.TableCategory.Blessings);
        m_relicGainTxt.SetText(((int)PrestigeManager.Instance.m_totalRelicGain).ToString());

        PrestigeBonusPanelUI[] panels = Panels;
        for (int i = 0; i < panels.Length; i++)
        {
            if (m_panelsInitialized)
                panels[i].ResetPanel();
            else
                panels[i].InitPanel(i);
        }
        m_panelsInitialized = true;
        m_extraPanel.gameObject.SetActive(PrestigeManager.Instance.unlockedExtraPrestige);

        StartCoroutine(RevealPanels(newRebirth));
    }

    IEnumerator RevealPanels(bool newRebirth)
    {
        PrestigeBonusPanelUI[] panels = Panels;
        yield return new WaitForSeconds(1f);
        foreach (PrestigeBonusPanelUI panel in panels)
        {
            if (panel.gameObject.activeSelf)
                panel.OpenPanelUI();
        }
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i].gameObject.activeSelf)
                panels[i].RollPanel(newRebirth && i <= 1);
        }
        yield return new WaitUntil(() => !IsRollingBonus());

        PrestigeManager.Instance.PrestigeReadyToRoll();
        m_continueButton.gameObject.SetActive(true);
    }

    public bool IsRollingBonus()
    {
        foreach (PrestigeBonusPanelUI panel in Panels)
        {
            if (panel.gameObject.activeSelf && panel.IsRollingBonus())
                return true;
        }
        return false;
    }

    /// <summary>The blessing rolled for the slot shows; the gems paid for it leave the menu's count.</summary>
    public void RevealNewPrestigeBonus(int index, PrestigeBonusData bonus)
    {
        PlayerManager.Instance.MatchDisplayGem();
        Panels[index].PlayRevealAnimation(bonus);
    }

    public void RevealLockedPanel(int index)
    {
        Panels[index].PlayOpenRollingAnimationNoBuff();
    }

    /// <summary>The extra slot bought during the rebirth: shown and rolled (by RevealPanels if it has not rolled yet).</summary>
    public void RevealExtraPrestigeSlot()
    {
        m_extraPanel.gameObject.SetActive(true);
        if (PrestigeManager.Instance.readyToRoll)
        {
            m_extraPanel.OpenPanelUI();
            m_extraPanel.RollPanel(true);
        }
    }

    /// <summary>
    /// Ends the rebirth once no blessing is rolling: relics paid (the menu's count follows), start level set, play goes on.
    /// The first one ends the blessings' tutorial: from then on each roll is saved.
    /// </summary>
    public void OnClickContinue()
    {
        if (!PrestigeManager.Instance.readyToRoll || IsRollingBonus())
            return;

        gameObject.SetActive(false);
        TutorialManager.Instance.m_firstLightUpBuffs = true;
        PrestigeManager.Instance.CompletePrestige();
        PlayerManager.Instance.MatchDisplayRelic();
        StageManager.Instance.ShowInGameCharacters();
    }
}
